using UnityEngine;

/// <summary>リスナー.</summary>
public class AppleEventListener : ExMonoBehaviour {

}
