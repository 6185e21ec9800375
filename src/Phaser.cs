/*
 * Drives per-frame interpolation between a start and an end value over a given number of seconds,
 * with coroutines that advance a progress fraction from 0 to 1 by Time.deltaTime / t each frame.
 * Each frame the fraction goes to a Phaseable's phaseUpdate, and the nested phasers turn it into
 * the color of UI Graphics or SpriteRenderers, either as a plain color lerp or by sampling two
 * gradients. The MonoBehaviour overloads only start the coroutine on the given host, so the fade
 * stops if that host's GameObject is deactivated or destroyed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public static class Phaser
{
    public static IEnumerator phase<T>(Phaseable<T> p, T start, T end, float t) 
    {
        float rate = 1 / t; //i.e. if rate is .5, it will take 2 seconds. 
        float i = 0.0f;
        while (i < 1.0f) 
        {
            // Clamping to 1 makes the last update land exactly on end; e.g. t = 2 at 60 fps adds
            // about 0.0083 per frame, and the final step is cut back to 1.0.
            i = Mathf.Min(i + rate * Time.deltaTime, 1.0f);         
            p.phaseUpdate(start, end, i);
            // The yield comes after each update, so the first frame already applies a nonzero
            // fraction and the last applied fraction is exactly 1.
            yield return null;
        }
    }
    public static Coroutine phase<T>(MonoBehaviour m, Phaseable<T> p, T start, T end, float t) 
    {
        return m.StartCoroutine(phase(p, start, end, t));
    }
    public static IEnumerator phase<T>(Phaseable<T>[] p, T[] start, T[] end, float t) {
        float rate = 1 / t; 
        float i = 0.0f;
        while (i < 1.0f) {
            i = Mathf.Min(i + rate * Time.deltaTime, 1.0f);  
            for(int j = 0; j < p.Length; j++) {
                // Start and end indices clamp to their last element, so shorter arrays reuse their
                // final entry; e.g. three phasers given one start and one end color all fade
                // between those two colors.
                p[j].phaseUpdate(start[Mathf.Min(j, start.Length - 1)], end[Mathf.Min(j, end.Length - 1)], i);
            }
            yield return null;
        }
    }

    public static Coroutine phase<T>(MonoBehaviour m, Phaseable<T>[] p, T[] start, T[] end, float t) 
    {
        return m.StartCoroutine(phase(p, start, end, t));
    }

    public class GraphicColorPhaser : Phaseable<Color>
    {
        Graphic theGraphic;
        private GraphicColorPhaser() {}
        public GraphicColorPhaser(Graphic g) {
            theGraphic = g;
        }
        /// <summary>
        /// Wraps each Graphic in its own phaser, in the same order, for use with the array overload
        /// of phase.
        /// </summary>
        public static GraphicColorPhaser[] getArray(Graphic[] Gs)
        {
            GraphicColorPhaser[] A = new GraphicColorPhaser[Gs.Length];
            for(int i = 0; i < Gs.Length; i++) {
                A[i] = new GraphicColorPhaser(Gs[i]);
            }
            return A;
        }
        public void phaseUpdate(Color start, Color end, float i)
        {
            // A Graphic destroyed mid-fade compares equal to null and is skipped, so the coroutine
            // keeps running.
            if(theGraphic != null) {
                theGraphic.color = Color.Lerp(start, end, i);
            }
        }
    }
    public class GraphicGradientPhaser : Phaseable<Gradient>
    {
        Graphic theGraphic;
        private GraphicGradientPhaser() { }
        public GraphicGradientPhaser(Graphic g) {
            theGraphic = g;
        }
        public static GraphicGradientPhaser[] getArray(Graphic[] Gs)
        {
            GraphicGradientPhaser[] A = new GraphicGradientPhaser[Gs.Length];
            for (int i = 0; i < Gs.Length; i++) {
                A[i] = new GraphicGradientPhaser(Gs[i]);
            }
            return A;
        }
        public void phaseUpdate(Gradient start, Gradient end, float i)
        {
            if (theGraphic != null) {
                // Samples both gradients at the current progress and then lerps between the two
                // samples by that same progress; at 0 the color is start's left end, at 1 it is
                // end's right end, and at 0.5 it is the even mix of both midpoints.
                theGraphic.color = Color.Lerp(start.Evaluate(i), end.Evaluate(i), i);
            }
        }
    }
    public class SpriteColorPhaser : Phaseable<Color>
    {
        SpriteRenderer theRenderer;
        private SpriteColorPhaser() {}
        public SpriteColorPhaser(SpriteRenderer r) {
            theRenderer = r;
        }
        public static SpriteColorPhaser[] getArray(SpriteRenderer[] Rs)
        {
            SpriteColorPhaser[] A = new SpriteColorPhaser[Rs.Length];
            for (int i = 0; i < Rs.Length; i++)
            {
                A[i] = new SpriteColorPhaser(Rs[i]);
            }
            return A;
        }
        public void phaseUpdate(Color start, Color end, float i)
        {
            if (theRenderer != null)
            {
                theRenderer.color = Color.Lerp(start, end, i);
            }
        }
    }
    public class SpriteArrayColorPhaser : Phaseable<Color>
    {
        SpriteRenderer[] theRenderers;
        private SpriteArrayColorPhaser() {}
        public SpriteArrayColorPhaser(SpriteRenderer[] r)
        {
            theRenderers = r;
        }
        /// <summary>
        /// A single phaser fans the same color out to every renderer, whereas getArray builds one
        /// phaser per renderer.
        /// </summary>
        public void phaseUpdate(Color start, Color end, float i)
        {
            for (int j = 0; j < theRenderers.Length; j++) 
            {
                if (theRenderers[j] != null)
                {
                    theRenderers[j].color = Color.Lerp(start, end, i);
                }
            }
        }
    }
    public class SpriteGradientPhaser : Phaseable<Gradient>
    {
        SpriteRenderer theRenderer;
        private SpriteGradientPhaser() {}
        public SpriteGradientPhaser(SpriteRenderer r)
        {
            theRenderer = r;
        }
        public static SpriteGradientPhaser[] getArray(SpriteRenderer[] Rs)
        {
            SpriteGradientPhaser[] A = new SpriteGradientPhaser[Rs.Length];
            for (int i = 0; i < Rs.Length; i++) {
                A[i] = new SpriteGradientPhaser(Rs[i]);
            }
            return A;
        }
        public void phaseUpdate(Gradient start, Gradient end, float i)
        {
            if (theRenderer != null)
            {
                theRenderer.color = Color.Lerp(start.Evaluate(i), end.Evaluate(i), i);
            }
        }
    }
    public class SpriteArrayGradientPhaser : Phaseable<Gradient>
    {
        SpriteRenderer[] theRenderers;
        private SpriteArrayGradientPhaser() {}
        public SpriteArrayGradientPhaser(SpriteRenderer[] r) {
            theRenderers = r;
        }
        public void phaseUpdate(Gradient start, Gradient end, float i)
        {
            for(int j = 0; j < theRenderers.Length; j++) {
                if (theRenderers[j] != null)
                {
                    theRenderers[j].color = Color.Lerp(start.Evaluate(i), end.Evaluate(i), i);
                }
            }
        }
    }
}
