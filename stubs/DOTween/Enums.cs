// Stand-in for DOTween's enums (Demigiant's tween library, not available here): only the values the game names.
namespace DG.Tweening
{
    // Easing curves; OutQuad is DOTween's default.
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        InCubic,
        OutCubic,
        OutQuart,
        InOutQuint,
        InExpo,
        OutExpo,
        InCirc,
        OutCirc,
        InBack,
        OutBack,
        InOutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Full3D
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }
}
