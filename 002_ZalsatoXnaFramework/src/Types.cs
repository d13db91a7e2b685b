namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Specifies the index of a box corner.
    /// </summary>
    public enum BoxCornerType
    {
        /// <summary>
        /// The back-left-top corner.
        /// </summary>
        LeftTopBack = 1,
        /// <summary>
        /// The back-left-bottom corner.
        /// </summary>
        LeftBottomBack = 3,
        /// <summary>
        /// The back-right-top corner.
        /// </summary>
        RightTopBack = 5,
        /// <summary>
        /// The back-right-bottom corner.
        /// </summary>
        RightBottomBack = 7,
        /// <summary>
        /// The front-left-top corner.
        /// </summary>
        LeftTopFront = 0,
        /// <summary>
        /// The front-left-bottom corner.
        /// </summary>
        LeftBottomFront = 2,
        /// <summary>
        /// The front-right-top corner.
        /// </summary>
        RightTopFront = 4,
        /// <summary>
        /// The front-right-bottom corner.
        /// </summary>
        RightBottomFront = 6,
        /// <summary>
        /// The left side.
        /// </summary>
        Left = 0,
        /// <summary>
        /// The right side.
        /// </summary>
        Right = 1,
        /// <summary>
        /// The top side.
        /// </summary>
        Top = 0,
        /// <summary>
        /// The bottom side.
        /// </summary>
        Bottom = 1,
        /// <summary>
        /// The front.
        /// </summary>
        Front = 0,
        /// <summary>
        /// The back.
        /// </summary>
        Back = 1,
    }

    /// <summary>
    /// Specifies a <see cref="T:Microsoft.Xna.Framework.Matrix"/> axis.
    /// </summary>
    public enum MatrixAxis
    {
        /// <summary>
        /// The x axis.
        /// </summary>
        X = 0,
        /// <summary>
        /// The y axis.
        /// </summary>
        Y = 1,
        /// <summary>
        /// The z axis.
        /// </summary>
        Z = 2,
        /// <summary>
        /// The translation axis.
        /// </summary>
        Translation = 3,
    }
    
    /// <summary>
    /// Specifies a <see cref="T:Microsoft.Xna.Framework.Quaternion"/> axis.
    /// </summary>
    /// <remarks>
    /// <see cref="T:Microsoft.Xna.Framework.Quaternion"/> does not include translation since it is used solely 
    /// to perform rotation.
    /// </remarks>
    public enum QuaternionAxis
    {
        /// <summary>
        /// The right axis.
        /// </summary>        
        Right = 0,
        /// <summary>
        /// The up axis.
        /// </summary>
        Up = 1,
        /// <summary>
        /// The forward axis.
        /// </summary>
        Forward = 2,
    }

    /// <summary>
    /// Specifies the index of a vector's value.
    /// </summary>
    public enum VectorIndex
    {
        /// <summary>
        /// No index.
        /// </summary>
        None = -1,
        /// <summary>
        /// The x-component.
        /// </summary>
        X = 0,
        /// <summary>
        /// The y-component.
        /// </summary>
        Y = 1,
        /// <summary>
        /// The z-component.
        /// </summary>
        Z = 2,
    }
}
