/*
 * Holds a light's state for shading and for rendering from the light's point of view. Colors and
 * direction are written into effect parameters supplied to the constructor, and the view matrix is
 * rebuilt from Position and Direction whenever either is set. Disabling writes zero colors to the
 * shader but keeps the stored colors, so enabling again restores them. Direction has no field of
 * its own and is read back from its effect parameter.
 */
namespace Zalsato.Xna.Framework.Graphics
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;


    /// <summary>
    /// 表示一个简单的平面方向光源。
    /// </summary>
    public sealed class PssmDirectionalLight
    {
        private bool enabled = false;
        private Vector3 position = Vector3.Zero;
        private Vector3 diffuseColor = Vector3.One;
        private Vector3 specularColor = Vector3.One;
        private EffectParameter directionEffectParameter;
        private EffectParameter diffuseColorEffectParameter;
        private EffectParameter specularColorEffectParameter;

        /// <summary>
        /// Projection settings are plain public fields with no change tracking; nothing in this
        /// class recomputes the projection matrix from them.
        /// </summary>
        public float FieldOfView = MathHelper.ToRadians(90);
        public float NearPlaneDistance = 0.01f;
        public float FarPlaneDistance = 400f;
        internal float farPlaneMaximum = 600f;

        internal Matrix view = Matrix.Identity;
        internal Matrix projection = Matrix.Identity;

        /// <summary>
        /// Internal, so lights are created by code in this assembly, which passes the three effect
        /// parameters the light writes to.
        /// </summary>
        internal PssmDirectionalLight(EffectParameter direction, EffectParameter diffuseColor, EffectParameter specularColor)
        {
            this.directionEffectParameter = direction;
            this.diffuseColorEffectParameter = diffuseColor;
            this.specularColorEffectParameter = specularColor;
        }

        /// <summary>
        /// 从一个光源中复制参数。
        /// </summary>
        internal void Copy(PssmDirectionalLight from)
        {
            // Copies only the enabled flag and the colors; this light's position, direction and
            // matrices stay as they were.
            this.enabled = from.enabled;
            this.diffuseColor = from.diffuseColor;
            this.specularColor = from.specularColor;

            // A disabled light gives the shader zero colors, as the Enabled setter does.
            diffuseColorEffectParameter.SetValue(enabled ? diffuseColor : Vector3.Zero);
            specularColorEffectParameter.SetValue(enabled ? specularColor : Vector3.Zero);
        }

        /// <summary>
        /// 获取或设置一个值，该值表示是否启用该光源。
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                // Parameters are written only on a change, so setting the same value twice does no
                // shader work.
                if (enabled != value)
                {
                    enabled = value;
                    if (enabled)
                    {
                        diffuseColorEffectParameter.SetValue(diffuseColor);
                        specularColorEffectParameter.SetValue(specularColor);
                    }
                    else
                    {
                        diffuseColorEffectParameter.SetValue(Vector3.Zero);
                        specularColorEffectParameter.SetValue(Vector3.Zero);
                    }
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值表示光源位置。
        /// </summary>
        public Vector3 Position
        {
            get { return position; }
            set
            {
                // The view is built before the field is stored, using the new value directly and
                // the direction read from the effect parameter.
                if (position != value)
                {
                    view = Matrix.CreateLookAt(value, value + Direction, Vector3.Up);
                    position = value;
                }
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值表示光源方向。
        /// </summary>
        public Vector3 Direction
        {
            get
            {
                return directionEffectParameter.GetValueVector3();
            }
            set
            {
                directionEffectParameter.SetValue(value);
                // Uses the current Position, so setting Position then Direction, or the reverse,
                // gives the same view.
                view = Matrix.CreateLookAt(Position, Position + value, Vector3.Up);
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值表示光源漫反射颜色。
        /// </summary>
        public Vector3 DiffuseColor
        {
            get { return diffuseColor; }
            set
            {
                // The color is always stored so that enabling later pushes it; while the light is
                // disabled the shader keeps zero.
                if (enabled)
                {
                    diffuseColorEffectParameter.SetValue(value);
                }
                diffuseColor = value;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值表示光源高光颜色。
        /// </summary>
        public Vector3 SpecularColor
        {
            get { return specularColor; }
            set
            {
                if (enabled)
                {
                    specularColorEffectParameter.SetValue(value);
                }
                specularColor = value;
            }
        }
    }
}
