// Small working replacement for LeanTween, which no registry serves: the three tweens that src/ calls,
// linear over the stand-in's frame clock, each ending exactly on its target.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
    static readonly List<Func<bool>> tweens = new List<Func<bool>>();

    static LeanTween()
    {
        Engine.update += () => tweens.RemoveAll(step => !step());
    }

    public static void scale(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.localScale;
        Add(gameObject, time, t => gameObject.transform.localScale = from * (1 - t) + to * t);
    }

    public static void moveX(GameObject gameObject, float to, float time)
    {
        float from = gameObject.transform.position.x;
        Add(gameObject, time, t => gameObject.transform.position.x = from * (1 - t) + to * t);
    }

    // Fades the Image on that object.
    public static void alpha(RectTransform rectTransform, float to, float time)
    {
        Image image = rectTransform.GetComponent<Image>();
        float from = image.color.a;
        Add(rectTransform.gameObject, time, t => image.color.a = from * (1 - t) + to * t);
    }

    // A tween stops at its end, or when its object is destroyed.
    static void Add(GameObject gameObject, float time, Action<float> set)
    {
        float elapsed = 0;
        tweens.Add(() =>
        {
            if (gameObject.destroyed)
            {
                return false;
            }
            elapsed += Time.deltaTime;
            // The frames' sum may fall a hair short of the time.
            bool fini = elapsed >= time * 0.9999f;
            set(fini ? 1 : elapsed / time);
            return !fini;
        });
    }
}
