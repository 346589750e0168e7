using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A named group of sound templates in AudioManager's inspector list.
/// </summary>
[Serializable]
public class AudioNameToSourceEditor
{
    public string name;
    public List<AudioNameToSource> audioSources;
}

/// <summary>
/// One sound: the name it is played by and its clip.
/// </summary>
[Serializable]
public class AudioNameToSource
{
    public AudioNameEnum name;
    public AudioClip audioClip;
}
