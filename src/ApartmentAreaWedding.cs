/*
 * Two clickable render objects that show a speech bubble at their position plus _offset: the
 * elephant always says its one text, while the other picks a random line from its list on each
 * click.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ApartmentAreaWeddingElephent : MonoBehaviour, GameRender
{
    public Vector3 _offset;
    public string _words;

    public void OnClick()
    {
        GameRenderManager.Instance._bubblePool.ShowBubble(transform.position + _offset, _words);
    }
}

public class ApartmentAreaWeddingWords : MonoBehaviour, GameRender
{
    public Vector3 _offset;
    public List<string> _words;

    public void OnClick()
    {
        GameRenderManager.Instance._bubblePool.ShowBubble(transform.position + _offset, _words[Utility.Random(GameManager.Instance.random, 0, _words.Count)]);
    }
}
