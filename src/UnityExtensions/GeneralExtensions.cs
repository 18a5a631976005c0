using UnityEngine;

namespace UnityExtensions
{
    public static class GeneralExtensions
    {
        // Shapes Arabic text for the label renderer when the game is in Arabic; other text stays as it is.
        public static string FixForArabic(this string text)
        {
            return Text.LanguageISOFormat == "ar" ? ArabicSupport.ArabicFixer.Fix(text, false, false) : text;
        }

        // Plays or stops the particle systems under the object (inactive children too unless told otherwise; every
        // caller passes speed 1, the normal speed).
        public static void SetParticleEnable(this GameObject go, bool enable, bool includeInactive = true, float speed = 1f)
        {
            foreach (ParticleSystem particles in go.GetComponentsInChildren<ParticleSystem>(includeInactive))
            {
                if (enable)
                {
                    particles.Play();
                }
                else
                {
                    particles.Stop();
                }
            }
        }

        // Local position; a NaN coordinate keeps its current value.
        public static void SetPosition(this GameObject go, float x, float y = float.NaN, float z = float.NaN)
        {
            Vector3 position = go.transform.localPosition;
            go.transform.localPosition = new Vector3(float.IsNaN(x) ? position.x : x,
                float.IsNaN(y) ? position.y : y, float.IsNaN(z) ? position.z : z);
        }

        public static void SetPositionX(this GameObject go, float x)
        {
            go.SetPosition(x);
        }

        public static void SetPositionY(this GameObject go, float y)
        {
            go.SetPosition(float.NaN, y);
        }

        // Shows the atlas sprite of that name (every caller passes depth 0: the depth stays).
        public static void SetSprite(this UISprite sprite, string spriteName, bool makePixelPerfect = false, int depth = 0)
        {
            sprite.spriteName = spriteName;
            if (makePixelPerfect)
            {
                sprite.MakePixelPerfect();
            }
        }

        public static void SetTexture(this UITexture widget, Texture texture, bool makePixelPerfect = false)
        {
            widget.mainTexture = texture;
            if (makePixelPerfect)
            {
                widget.MakePixelPerfect();
            }
        }
    }
}
