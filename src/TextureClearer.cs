using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjAlpha
{
    /// <summary>
    /// Readies the device for the raw vertex-coloured primitives (boxes, grid, cursor) drawn in
    /// screen pixels: binds the white texture and applies a vertex-colour effect.
    /// </summary>
    public class TextureClearer
    {
        private Texture2D m_whiteTexture;
        private BasicEffect m_effect;

        public TextureClearer(Texture2D whiteTexture)
        {
            m_whiteTexture = whiteTexture;
        }

        public void ClearTexture(SpriteBatch batch)
        {
            GraphicsDevice device = batch.GraphicsDevice;
            if (m_effect == null)
            {
                m_effect = new BasicEffect(device);
                m_effect.VertexColorEnabled = true;
            }
            Viewport viewport = device.Viewport;
            m_effect.Projection = Matrix.CreateOrthographicOffCenter(0, viewport.Width, viewport.Height, 0, -5, 5);
            device.Textures[0] = m_whiteTexture;
            device.BlendState = BlendState.NonPremultiplied;
            device.DepthStencilState = DepthStencilState.None;
            device.RasterizerState = RasterizerState.CullNone;
            m_effect.CurrentTechnique.Passes[0].Apply();
        }
    }
}
