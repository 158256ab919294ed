/*
 * Scene entry class for the search area that adds no behavior to SceneMainBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class SearchAreaMain : SceneMainBase
{
    public SearchAreaMain()
    {
    }
}
