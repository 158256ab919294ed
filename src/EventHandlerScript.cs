/*
 * Names the kinds of mouse gesture and a bit set of enabled mouse-handling modes, with IsSet
 * testing whether a mode bit is on.
 */
using UnityEngine;

/// <summary>
/// MOUSEクリック
/// </summary>
public enum MouseInputType {
    None,
    Tap,
    LongTouch,
    Flick,
    Slide,
};

/// <summary>
/// 有効にしているマウス操作の次第
/// </summary>
public enum MouseProcessType {
    None            = -1,
    Normal          =  0,
    AutoSlide       =  1 << 0,
    LongTouch       =  1 << 1,
    Flick           =  1 << 2,
    SlideInFlick    =  1 << 3,
    EnableMultiTouch=  1 << 4,
    All             =  AutoSlide | LongTouch | Flick | SlideInFlick | EnableMultiTouch,
}

public static class MouseProcessTypeExtension {
    /// <summary>
    /// Returns true if any bit of flag is set in type; None is -1 (all bits set), so it matches
    /// every nonzero flag.
    /// </summary>
    public static bool IsSet(this MouseProcessType type, MouseProcessType flag) { return (type & flag) != 0; }
}
