/*
 * A scroll-bar knob type that adds nothing to KTUIDragMove.
 */
using UnityEngine;

public class KTUIScrollBarKnob : KTUIDragMove
{
}
