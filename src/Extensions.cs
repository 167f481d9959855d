/*
 * Shorthand extension methods that fetch a component with GetComponent, on a GameObject or on a
 * Transform. The Transform overloads look on the GameObject that the transform belongs to. Each
 * call performs a fresh lookup, and the result is null when that component is not attached.
 */
using UnityEngine;

internal static class Extensions
{
    public static  Animator Animator(this GameObject gameObject)
    {
        return gameObject.GetComponent<Animator>();
    }
    public static TextMesh TextMesh(this GameObject gameObject)
    {
        return gameObject.GetComponent<TextMesh>();
    }
    public static SpriteRenderer SpriteRenderer(this GameObject gameObject)
    {
        return gameObject.GetComponent<SpriteRenderer>();
    }
    public static Animator Animator(this Transform transform)
    {
        return transform.GetComponent<Animator>();
    }
    public static TextMesh TextMesh(this Transform transform)
    {
        return transform.GetComponent<TextMesh>();
    }
    public static SpriteRenderer SpriteRenderer(this Transform transform)
    {
        return transform.GetComponent<SpriteRenderer>();
    }
}
