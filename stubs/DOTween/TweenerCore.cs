// Stand-in for the DOTween tween library: the typed tweener (DG.Tweening.Core) and the plug-in
// option types that name its kind (DG.Tweening.Plugins.Options).
using System;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Core
{
    // A tween of one value: T1 is the value read and written, T2 the end value given.
    public sealed class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly T2 endValue;
        readonly Func<T1, T2, bool, float, T1> evaluate;   // (start, end, relative, eased position)
        T1 startValue;

        internal TweenerCore(UnityEngine.Object target, float duration, Func<T1> getter, Action<T1> setter,
            T2 endValue, Func<T1, T2, bool, float, T1> evaluate)
        {
            this.target = target;
            this.duration = duration;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            startValue = getter();
        }

        internal override void Apply(float eased)
        {
            setter(evaluate(startValue, endValue, isRelative, eased));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }

    public struct VectorOptions { }

    public struct ColorOptions { }

    public struct QuaternionOptions { }
}
