/*
 * Formats the main fields of an AnimationState as one bracketed, space-separated line for logging,
 * in the order appended, such as "[AnimationState name=Run enabled=True weight=1 ... ]".
 */
using System.Text;
using UnityEngine;


public static class AnimationStateExtensions
{
    public static string Dump(this AnimationState animationState)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("[AnimationState ");
        sb.AppendFormat("name={0} ", animationState.name);
        sb.AppendFormat("enabled={0} ", animationState.enabled);
        sb.AppendFormat("weight={0} ", animationState.weight);
        sb.AppendFormat("wrapMode={0} ", animationState.wrapMode);
        sb.AppendFormat("time={0} ", animationState.time);
        sb.AppendFormat("normalizedTime={0} ", animationState.normalizedTime);
        sb.AppendFormat("speed={0} ", animationState.speed);
        sb.AppendFormat("normalizedSpeed={0} ", animationState.normalizedSpeed);
        sb.AppendFormat("length={0} ", animationState.length);
        sb.AppendFormat("layer={0} ", animationState.layer);
        sb.AppendFormat("blendMode={0} ", animationState.blendMode);
        // Every field ends with a space, so the closing bracket follows a trailing space.
        sb.Append("]");
        return sb.ToString();
    }
}
