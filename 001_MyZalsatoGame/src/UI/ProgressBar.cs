/*
 * The caller sets the public value field and Update clamps it into shownValue; Draw reads only
 * shownValue, so a new value shows after the next Update. Draw stacks inset tinted rectangles,
 * then the fill, then labels if a font is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace MyZalsatoGame.UI
{
    /// <summary>
    /// A bar filling from left to right as value goes from 0 to 100, with an outer and an inner
    /// border. Draw is called between the caller's Begin and End.
    /// </summary>
    public class ProgressBar
    {
        private const float MINIMUM = 0.0f;
        private const float MAXIMUM = 100.0f;

        public enum Location
        {
            CENTER
        }

        public Color backgroundColor = Color.Black;
        public Color borderColorInner = Color.Black;
        public Color borderColorOuter = Color.White;
        public Color fillColor = Color.White;
        public int borderThicknessInner = 1;
        public int borderThicknessOuter = 1;
        public float value = MINIMUM;

        private Rectangle bounds;
        private Texture2D pixel;
        private float shownValue = MINIMUM;

        public ProgressBar(Game1 game, Rectangle bounds)
        {
            this.bounds = bounds;
            // One white texel, stretched and tinted, draws every rectangle.
            pixel = new Texture2D(game.GraphicsDevice, 1, 1);
            pixel.SetData(new[] { Color.White });
            TextColor = Color.White;
            ValueLocation = Location.CENTER;
        }

        public bool ShowValue { get; set; }
        public bool ShowValueAsPercent { get; set; }
        public bool ShowMaximum { get; set; }
        public bool ShowMinimum { get; set; }
        public Location ValueLocation { get; set; }
        public Color TextColor { get; set; }
        public SpriteFont SpriteFont { get; set; }

        /// <summary>
        /// Takes value, kept within 0 to 100, as the value drawn.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            shownValue = MathHelper.Clamp(value, MINIMUM, MAXIMUM);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Rectangle area = bounds;
            spriteBatch.Draw(pixel, area, borderColorOuter);
            // A negative Inflate shrinks each side, so bounds 0,0,100,20 with both thicknesses 1
            // become 1,1,98,18 and then 2,2,96,16.
            area.Inflate(-borderThicknessOuter, -borderThicknessOuter);
            spriteBatch.Draw(pixel, area, borderColorInner);
            area.Inflate(-borderThicknessInner, -borderThicknessInner);
            spriteBatch.Draw(pixel, area, backgroundColor);

            // Share runs from 0 to 1, so shownValue 37.5 gives 0.375 and a 96-pixel area fills 36
            // pixels; the int cast truncates and never rounds up.
            float share = (shownValue - MINIMUM) / (MAXIMUM - MINIMUM);
            spriteBatch.Draw(pixel, new Rectangle(area.X, area.Y, (int)(area.Width * share), area.Height), fillColor);

            if (SpriteFont == null)
                return;
            Vector2 middle = new Vector2(area.Center.X, area.Center.Y);
            // The percent form rounds share times 100, so 0.375 gives 38 by round-half-to-even;
            // otherwise the clamped value prints as it is, such as 37.5.
            if (ShowValue)
                DrawText(spriteBatch, ShowValueAsPercent ? (int)Math.Round(share * 100) + "%" : shownValue.ToString(), middle);
            // The end labels are centred on the inner area's left and right edges, so half of each
            // lies outside it.
            if (ShowMinimum)
                DrawText(spriteBatch, MINIMUM.ToString(), new Vector2(area.Left, middle.Y));
            if (ShowMaximum)
                DrawText(spriteBatch, MAXIMUM.ToString(), new Vector2(area.Right, middle.Y));
        }

        private void DrawText(SpriteBatch spriteBatch, string text, Vector2 centre)
        {
            Vector2 size = SpriteFont.MeasureString(text);
            // Half the measured size is subtracted to centre the text on the point, and the int
            // casts keep it on whole pixels.
            spriteBatch.DrawString(SpriteFont, text, new Vector2((int)(centre.X - size.X / 2), (int)(centre.Y - size.Y / 2)), TextColor);
        }
    }
}
