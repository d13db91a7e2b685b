// Stand-in for the avatar types of XNA's Microsoft.Xna.Framework.GamerServices (the Xbox 360
// avatar renderer), which MonoGame does not have. A renderer is loaded at once with a skeleton of
// BoneCount bones, so the game's own animation code runs; it draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarAnimationPreset
    {
        Clap,
    }

    public struct AvatarExpression
    {
    }

    public class AvatarDescription
    {
        private static Random random = new Random();
        private float height;

        private AvatarDescription(float height)
        {
            this.height = height;
        }

        /// <summary>
        /// An avatar of a random height between 1.4 and 1.6.
        /// </summary>
        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription(1.4f + 0.2f * (float)random.NextDouble());
        }

        public float Height
        {
            get { return height; }
        }

        public bool IsValid
        {
            get { return true; }
        }
    }

    public class AvatarRenderer
    {
        public const int BoneCount = 71;

        /// <summary>
        /// Every bone at its parent's origin: the skeleton is a chain from the root, bone 0.
        /// </summary>
        private static readonly ReadOnlyCollection<Matrix> bindPose = new ReadOnlyCollection<Matrix>(CreateBindPose());
        private static readonly ReadOnlyCollection<int> parentBones = new ReadOnlyCollection<int>(CreateParentBones());

        public AvatarRenderer(AvatarDescription description)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        public bool IsLoaded
        {
            get { return true; }
        }

        public IList<Matrix> BindPose
        {
            get { return bindPose; }
        }

        public IList<int> ParentBones
        {
            get { return parentBones; }
        }

        /// <summary>
        /// Draws nothing: the avatar renderer is a console service.
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        internal static Matrix[] CreateBindPose()
        {
            Matrix[] pose = new Matrix[BoneCount];
            for (int i = 0; i < pose.Length; i++)
                pose[i] = Matrix.Identity;
            return pose;
        }

        private static int[] CreateParentBones()
        {
            int[] parents = new int[BoneCount];
            for (int i = 0; i < parents.Length; i++)
                parents[i] = i - 1;
            return parents;
        }
    }

    /// <summary>
    /// A preset animation; the stand-in holds every bone still.
    /// </summary>
    public class AvatarAnimation
    {
        private ReadOnlyCollection<Matrix> boneTransforms;

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            boneTransforms = new ReadOnlyCollection<Matrix>(AvatarRenderer.CreateBindPose());
        }

        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }
    }
}
