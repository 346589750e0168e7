/// <summary>
/// Button mode of UIMessageBox, and what its callback reports: ok for confirm, ok_cancel for cancel.
/// </summary>
public enum UIMessageBoxBtnStat
{
    ok,
    ok_cancel,
}
