// Stand-in for the LeanTween tweening plug-in's LeanTweenType (plug-in not available).
public enum LeanTweenType
{
    linear, easeInQuad, easeOutQuad, easeInSine, easeOutSine, easeOutQuint,
    easeInBack, easeOutBack, easeOutElastic, easeInOutElastic, easeOutBounce
}
