// Stand-in for DOTween's update loop: hooks the DOTween replacement (a small replacement written for this
// project) into the engine stand-in's frame step and reset.
namespace UnityEngine
{
    public static partial class Engine
    {
        static partial void StepTweens(float deltaTime) => DG.Tweening.TweenManager.Step(deltaTime);

        static partial void ResetTweens() => DG.Tweening.TweenManager.Reset();
    }
}
