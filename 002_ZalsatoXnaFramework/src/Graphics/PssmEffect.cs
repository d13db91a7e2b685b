namespace Zalsato.Xna.Framework.Graphics
{
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using Zalsato.Xna.Framework.Viewpoint;

    /// <summary>
    /// Parallel-split shadow maps. The camera's view range is split SplitCount ways; each split
    /// gets a shadow map rendered from DirectionalLight0, and the scene is then drawn lit, textured
    /// and shadowed. A frame runs BeginPssm, then BeginCreateShadow, the scene and EndCreateShadow
    /// for each split, then BeginApplyShadow, the scene, EndApplyShadow and EndPssm. The scene is
    /// drawn with this effect on its mesh parts, setting the World and DiffuseTexture parameters.
    /// </summary>
    public class PssmEffect : Effect
    {
        private const int MaximumSplitCount = 4;
        private const int ShadowMapSize = 1024;

        /// <summary>
        /// Between a uniform split (0) and a logarithmic one (1).
        /// </summary>
        private const float SplitBlend = 0.5f;

        private Camera camera;
        private int splitCount = 1;
        private PssmDirectionalLight directionalLight0;
        private RenderTarget2D[] shadowMaps = new RenderTarget2D[MaximumSplitCount];
        private Matrix[] lightViewProjections = new Matrix[MaximumSplitCount];
        private RenderTargetBinding[] previousRenderTargets;
        private RasterizerState previousRasterizerState;
        private Vector3[] corners = new Vector3[8];

        public PssmEffect(GraphicsDevice graphicsDevice, Effect cloneSource)
            : base(cloneSource)
        {
            this.directionalLight0 = new PssmDirectionalLight(Parameters["LightDirection"], Parameters["LightDiffuseColor"], Parameters["LightSpecularColor"]);
            Parameters["DepthBias"].SetValue(0.002f);
            Parameters["SpecularPower"].SetValue(16.0f);
        }

        /// <summary>
        /// The camera the scene is seen from and whose view range is split.
        /// </summary>
        public Camera Camera
        {
            get { return this.camera; }
            set { this.camera = value; }
        }

        /// <summary>
        /// The number of splits, from 1 to 4.
        /// </summary>
        public int SplitCount
        {
            get { return this.splitCount; }
            set { this.splitCount = (int)MathHelper.Clamp(value, 1, MaximumSplitCount); }
        }

        public PssmDirectionalLight DirectionalLight0
        {
            get { return this.directionalLight0; }
        }

        public bool DiffuseTextureEnabled
        {
            get { return Parameters["DiffuseTextureEnabled"].GetValueSingle() > 0.5f; }
            set { Parameters["DiffuseTextureEnabled"].SetValue(value ? 1.0f : 0.0f); }
        }

        /// <summary>
        /// A soft ambient light and one white light from above, in front and to the side.
        /// </summary>
        public void EnableDefaultLighting()
        {
            Parameters["AmbientLightColor"].SetValue(new Vector3(0.35f));
            this.directionalLight0.Enabled = true;
            this.directionalLight0.DiffuseColor = new Vector3(0.8f);
            this.directionalLight0.SpecularColor = new Vector3(0.2f);
            Vector3 position = new Vector3(150.0f, 250.0f, 100.0f);
            this.directionalLight0.Direction = Vector3.Normalize(-position);
            this.directionalLight0.Position = position;
        }

        /// <summary>
        /// Splits the camera's view range, up to the light's farthest shadow distance, and fits a
        /// light projection around each split, taking in every caster inside sceneBounds.
        /// </summary>
        public void BeginPssm(BoundingBox sceneBounds)
        {
            float near = this.camera.NearPlaneDistance;
            float far = Math.Min(this.camera.FarPlaneDistance, this.directionalLight0.farPlaneMaximum);
            Matrix lightView = this.directionalLight0.view;
            BoundingBox sceneInLight = this.TransformBox(sceneBounds.GetCorners(), ref lightView);
            Vector4 splitDistances = new Vector4(far);

            float splitNear = near;
            for (int i = 0; i < this.splitCount; i++)
            {
                float share = (i + 1) / (float)this.splitCount;
                float splitFar = MathHelper.Lerp(near + (far - near) * share, near * (float)Math.Pow(far / near, share), SplitBlend);

                Matrix splitProjection = Matrix.CreatePerspectiveFieldOfView(this.camera.FieldOfView, this.camera.AspectRatio, splitNear, splitFar);
                BoundingBox split = this.TransformBox(new BoundingFrustum(this.camera.View * splitProjection).GetCorners(), ref lightView);

                // Across the light, the split clipped to the scene; along it, the whole scene, so
                // casters between the light and the split are kept.
                Vector3 min = Vector3.Max(split.Min, sceneInLight.Min);
                Vector3 max = Vector3.Min(split.Max, sceneInLight.Max);
                if (min.X >= max.X || min.Y >= max.Y)
                {
                    min = split.Min;
                    max = split.Max;
                }
                Matrix projection = Matrix.CreateOrthographicOffCenter(min.X, max.X, min.Y, max.Y, -sceneInLight.Max.Z - 1.0f, -sceneInLight.Min.Z + 1.0f);
                this.lightViewProjections[i] = lightView * projection;

                if (i == 0) splitDistances.X = splitFar;
                else if (i == 1) splitDistances.Y = splitFar;
                else if (i == 2) splitDistances.Z = splitFar;
                else splitDistances.W = splitFar;
                splitNear = splitFar;
            }

            Parameters["LightViewProjections"].SetValue(this.lightViewProjections);
            Parameters["SplitDistances"].SetValue(splitDistances);
            Parameters["SplitCount"].SetValue((float)this.splitCount);
        }

        /// <summary>
        /// Renders into the split's shadow map until EndCreateShadow.
        /// </summary>
        public void BeginCreateShadow(int split)
        {
            GraphicsDevice device = this.GraphicsDevice;
            if (this.shadowMaps[split] == null)
                this.shadowMaps[split] = new RenderTarget2D(device, ShadowMapSize, ShadowMapSize, false, SurfaceFormat.Single, DepthFormat.Depth24);

            this.previousRenderTargets = device.GetRenderTargets();
            this.previousRasterizerState = device.RasterizerState;
            device.SetRenderTarget(this.shadowMaps[split]);
            device.Clear(Color.White);
            device.BlendState = BlendState.Opaque;
            device.DepthStencilState = DepthStencilState.Default;
            // Both faces cast, so thin or open meshes still throw a shadow.
            device.RasterizerState = RasterizerState.CullNone;

            this.directionalLight0.projection = this.lightViewProjections[split];
            Parameters["LightViewProjection"].SetValue(this.lightViewProjections[split]);
            CurrentTechnique = Techniques["CreateShadow"];
        }

        /// <summary>
        /// Goes back to the render targets in use before BeginCreateShadow.
        /// </summary>
        public void EndCreateShadow(int split)
        {
            this.GraphicsDevice.SetRenderTargets(this.previousRenderTargets);
            this.GraphicsDevice.RasterizerState = this.previousRasterizerState;
        }

        /// <summary>
        /// Draws from the camera, lit and shadowed, until EndApplyShadow.
        /// </summary>
        public void BeginApplyShadow()
        {
            Parameters["View"].SetValue(this.camera.View);
            Parameters["Projection"].SetValue(this.camera.Projection);
            Parameters["EyePosition"].SetValue(this.camera.Position);
            for (int i = 0; i < MaximumSplitCount; i++)
                Parameters["ShadowMap" + i].SetValue(this.shadowMaps[i]);
            CurrentTechnique = Techniques["ApplyShadow"];
        }

        /// <summary>
        /// Lets go of the shadow maps, so they can be rendered into again.
        /// </summary>
        public void EndApplyShadow()
        {
            for (int i = 0; i < MaximumSplitCount; i++)
                Parameters["ShadowMap" + i].SetValue((Texture2D)null);
            // The diffuse texture and the shadow maps take the first slots.
            for (int i = 0; i <= MaximumSplitCount; i++)
                this.GraphicsDevice.Textures[i] = null;
        }

        /// <summary>
        /// Ends the frame's shadow work.
        /// </summary>
        public void EndPssm()
        {
            this.previousRenderTargets = null;
            this.previousRasterizerState = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                for (int i = 0; i < this.shadowMaps.Length; i++)
                {
                    if (this.shadowMaps[i] != null)
                        this.shadowMaps[i].Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The axis-aligned box, in the matrix's space, around the points.
        /// </summary>
        private BoundingBox TransformBox(Vector3[] points, ref Matrix matrix)
        {
            for (int i = 0; i < points.Length; i++)
                Vector3.Transform(ref points[i], ref matrix, out this.corners[i]);
            return BoundingBox.CreateFromPoints(this.corners);
        }
    }
}
