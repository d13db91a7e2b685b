namespace Zalsato.Xna.Framework.Graphics
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Makes the bright parts of the scene glow. Call BeginDraw before drawing the scene, so it is
    /// drawn into this component's render target; Draw then keeps the bright parts, blurs them
    /// across and down at half size, and draws them over the scene onto the back buffer.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        /// <summary>
        /// The taps of the blur on each side of the centre.
        /// </summary>
        private const int BlurRadius = 7;

        private BloomSettings settings = BloomSettings.PresetSettings[0];
        private SpriteBatch spriteBatch;
        private Effect extractEffect;
        private Effect blurEffect;
        private Effect combineEffect;
        private RenderTarget2D sceneRenderTarget;
        private RenderTarget2D renderTarget1;
        private RenderTarget2D renderTarget2;

        public BloomComponent(Game game)
            : base(game)
        {
        }

        public BloomSettings Settings
        {
            get { return this.settings; }
            set { this.settings = value; }
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(GraphicsDevice);
            this.extractEffect = Game.GetContent().Load<Effect>("Effects/BloomExtract");
            this.blurEffect = Game.GetContent().Load<Effect>("Effects/GaussianBlur");
            this.combineEffect = Game.GetContent().Load<Effect>("Effects/BloomCombine");

            PresentationParameters pp = GraphicsDevice.PresentationParameters;
            this.sceneRenderTarget = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth, pp.BackBufferHeight, false, pp.BackBufferFormat, pp.DepthStencilFormat);
            this.renderTarget1 = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, false, pp.BackBufferFormat, DepthFormat.None);
            this.renderTarget2 = new RenderTarget2D(GraphicsDevice, pp.BackBufferWidth / 2, pp.BackBufferHeight / 2, false, pp.BackBufferFormat, DepthFormat.None);
        }

        protected override void UnloadContent()
        {
            if (this.spriteBatch != null)
            {
                this.spriteBatch.Dispose();
                this.sceneRenderTarget.Dispose();
                this.renderTarget1.Dispose();
                this.renderTarget2.Dispose();
            }
        }

        /// <summary>
        /// Sends what is drawn next into the scene render target, while the component is visible.
        /// </summary>
        public void BeginDraw()
        {
            if (Visible)
                GraphicsDevice.SetRenderTarget(this.sceneRenderTarget);
        }

        public override void Draw(GameTime gameTime)
        {
            // Only the bright parts, at half size.
            this.extractEffect.Parameters["BloomThreshold"].SetValue(this.settings.BloomThreshold);
            this.DrawFullScreen(this.sceneRenderTarget, this.renderTarget1, this.extractEffect);

            // Blurred across, then down.
            this.SetBlur(1.0f / this.renderTarget1.Width, 0);
            this.DrawFullScreen(this.renderTarget1, this.renderTarget2, this.blurEffect);
            this.SetBlur(0, 1.0f / this.renderTarget1.Height);
            this.DrawFullScreen(this.renderTarget2, this.renderTarget1, this.blurEffect);

            // The glow over the scene, onto the back buffer.
            this.combineEffect.Parameters["BaseTexture"].SetValue(this.sceneRenderTarget);
            this.combineEffect.Parameters["BloomIntensity"].SetValue(this.settings.BloomIntensity);
            this.combineEffect.Parameters["BaseIntensity"].SetValue(this.settings.BloomIntensity > 0 ? this.settings.BaseIntensity : 1.0f);
            this.combineEffect.Parameters["BloomSaturation"].SetValue(this.settings.BloomSaturation);
            this.combineEffect.Parameters["BaseSaturation"].SetValue(this.settings.BaseSaturation);
            this.DrawFullScreen(this.renderTarget1, null, this.combineEffect);
            this.combineEffect.Parameters["BaseTexture"].SetValue((Texture2D)null);
            GraphicsDevice.Textures[1] = null;

            base.Draw(gameTime);
        }

        /// <summary>
        /// Draws the texture over the whole of the target (the back buffer when null) through the
        /// effect.
        /// </summary>
        private void DrawFullScreen(Texture2D texture, RenderTarget2D target, Effect effect)
        {
            GraphicsDevice.SetRenderTarget(target);
            Viewport viewport = GraphicsDevice.Viewport;
            this.spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, SamplerState.LinearClamp, DepthStencilState.None, RasterizerState.CullNone, effect);
            this.spriteBatch.Draw(texture, new Rectangle(0, 0, viewport.Width, viewport.Height), Color.White);
            this.spriteBatch.End();
        }

        /// <summary>
        /// Sets the blur's taps along one direction, one texel apart, weighted by a bell curve
        /// whose deviation is the settings' BlurAmount.
        /// </summary>
        private void SetBlur(float dx, float dy)
        {
            Vector2[] offsets = new Vector2[BlurRadius * 2 + 1];
            float[] weights = new float[offsets.Length];
            float total = 0;
            for (int i = 0; i < offsets.Length; i++)
            {
                int step = i - BlurRadius;
                offsets[i] = new Vector2(dx * step, dy * step);
                weights[i] = (float)Math.Exp(-step * step / (2.0 * this.settings.BlurAmount * this.settings.BlurAmount));
                total += weights[i];
            }
            for (int i = 0; i < weights.Length; i++)
                weights[i] /= total;

            this.blurEffect.Parameters["SampleOffsets"].SetValue(offsets);
            this.blurEffect.Parameters["SampleWeights"].SetValue(weights);
        }
    }
}
