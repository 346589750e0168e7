// Stand-in for Unity's RectTransformUtility (UnityEngine): screen points against a RectTransform's rect.
// With no camera (an overlay canvas) world units are screen pixels; with one, the camera converts.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? (Vector3)screenPoint : cam.ScreenToWorldPoint(screenPoint);
            Vector3 d = world - rect.position;
            Vector3 s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0f ? 0f : d.x / s.x, s.y == 0f ? 0f : d.y / s.y);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 p);
            Rect r = rect.rect;
            return p.x >= r.x && p.x <= r.x + r.width && p.y >= r.y && p.y <= r.y + r.height;
        }
    }
}
