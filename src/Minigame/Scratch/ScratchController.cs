/*
 * Keeps a texture at a quarter of the screen resolution. Start fills it white and assigns it to
 * ScratchMaterial as "ScratchTexture". DrawLine then makes the pixels along each segment
 * transparent. Each painted point clears a ScratchWidth square and uploads the whole texture
 * again.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Minigame.Scratch
{
    public class ScratchController : MonoBehaviour
    {
        public Material ScratchMaterial;
        private Texture2D _scratchTexture;
        public int ScratchWidth = 2;
        private Color _alphaColor = new Color(1, 1, 1, 0);
        public void Start()
        {
            // A 1920x1080 screen gives a 480x270 texture.
            _scratchTexture = new Texture2D(Screen.width / 4, Screen.height / 4, TextureFormat.RGBA32, false);

            for (int x = 0; x < Screen.width / 4; x++)
            {
                for (int y = 0; y < Screen.height / 4; y++)
                {
                    _scratchTexture.SetPixel(x, y, Color.white);
                }
            }

            _scratchTexture.Apply(updateMipmaps: false);
            ScratchMaterial.SetTexture("ScratchTexture", _scratchTexture);
        }

        public void DrawLine(Vector2 from, Vector2 to)
        {
            // Steps one unit at a time and stops within 2 units of `to`. When from equals to, the
            // direction is zero, the loop is skipped, and only the start is painted.
            Vector2 direction = (to - from).normalized;

            PaintAt((int)from.x, (int)from.y);
            while ((to - from).magnitude > 2)
            {
                from += direction;
                PaintAt((int)from.x, (int)from.y);
            }
        }

        private void PaintAt(int x0, int y0)
        {
            for (int x = 0; x < ScratchWidth; x++)
            {
                for (int y = 0; y < ScratchWidth; y++)
                {
                    // The offset centres the square. With ScratchWidth 2, it covers x0-1 to x0 and
                    // y0-1 to y0.
                    _scratchTexture.SetPixel(x0 + (x - ScratchWidth / 2), y0 + (y - ScratchWidth / 2), _alphaColor);
                }
            }
            // Applies and reassigns the texture after every point, so each step of a line is
            // uploaded separately.
            _scratchTexture.Apply(updateMipmaps: false);
            ScratchMaterial.SetTexture("ScratchTexture", _scratchTexture);
        }
    }
}
