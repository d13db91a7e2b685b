/*
 * Gives static helpers that rotate a vector about one axis in double precision, measure the angle
 * between two vectors, and save or load raw texture pixels in the save device's container. The
 * save and load pair use the same container name and file layout. The file holds raw pixel bytes
 * with no size header, so the loader must know the dimensions in advance.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace MyZalsatoGame
{
    public static class Util
    {
        /// <summary>
        /// Rotates about Z by z_angle radians, turning +X towards +Y; for example, (1, 0, 0) at π/2
        /// gives (0, 1, 0), up to rounding. Z is kept.
        /// </summary>
        public static Vector3 CreateRotationZ(Vector3 z_vector, double z_angle)
        {
            double x = z_vector.X * System.Math.Cos(z_angle) - z_vector.Y * System.Math.Sin(z_angle);
            double y = z_vector.Y * System.Math.Cos(z_angle) + z_vector.X * System.Math.Sin(z_angle);
            double z = z_vector.Z;

            return new Vector3((float)x, (float)y, (float)z);
        }

        /// <summary>
        /// Rotates about X, turning +Y towards +Z; for example, (0, 1, 0) at π/2 gives (0, 0, 1). X
        /// is kept.
        /// </summary>
        public static Vector3 CreateRotationX(Vector3 z_vector, double z_angle)
        {
            double x, y, z;
             z = z_vector.Z * System.Math.Cos(z_angle) + z_vector.Y * System.Math.Sin(z_angle);
             y = z_vector.Y * System.Math.Cos(z_angle) - z_vector.Z * System.Math.Sin(z_angle);
             x = z_vector.X;
            return new Vector3((float)x, (float)y, (float)z);
        }

        /// <summary>
        /// Rotates about Y, turning +X towards −Z; for example, (1, 0, 0) at π/2 gives (0, 0, −1).
        /// Y is kept.
        /// </summary>
        public static Vector3 CreateRotationY(Vector3 z_vector, double z_angle)
        {
            double x, y, z; 
            x = z_vector.X * System.Math.Cos(z_angle) + z_vector.Z * System.Math.Sin(z_angle);
            z = z_vector.Z * System.Math.Cos(z_angle) - z_vector.X * System.Math.Sin(z_angle);
            y = z_vector.Y;
            return new Vector3((float)x, (float)y, (float)z);
        }

        /// <summary>
        /// Returns the unsigned angle in radians, from 0 to π. For example, (1, 0, 0) and (0, 1, 0)
        /// have a dot product of 0, which gives π/2. The clamp stops float rounding from pushing
        /// the cosine just outside −1..1, where Acos returns NaN.
        /// </summary>
        public static double AngleBetweenVectors(Vector3 first, Vector3 second)
        {
            float dotprod = Vector3.Dot(first, second);
            float lengthProd = first.Length() * second.Length();
            return (System.Math.Acos(MathHelper.Clamp(dotprod / lengthProd, -1.0f, 1.0f)));
        }

        public static void SaveImage(Texture2D Pic, string Place)
        {
            StorageDevice storageDevice = Game1.INSTANCE.SaveGame.StorageDevice;
            // Uses four bytes per pixel, which matches a 32-bit format such as Color. The width
            // and height are not written, so only the pixel bytes go into the file.
            byte[] myImageData = new byte[4 * Pic.Width * Pic.Height];
            Pic.GetData<byte>(myImageData);

            using StorageContainer container = storageDevice.OpenContainer("Avatar Mini-Putt Challenge Save Data");
            string filename = System.IO.Path.Combine(container.Path, Place);
            using (System.IO.FileStream sw = new System.IO.FileStream(filename, System.IO.FileMode.OpenOrCreate))
            {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(sw);
                writer.Write(myImageData);
                writer.Flush();
                writer.Close();
                sw.Close();
            }
        }

        //Loads the Image given by filename and returns it as a Texture2D
        public static Texture2D LoadImage(string filename)
        {
            StorageDevice storageDevice = Game1.INSTANCE.SaveGame.StorageDevice;
            using StorageContainer container = storageDevice.OpenContainer("Avatar Mini-Putt Challenge Save Data");
            string file = System.IO.Path.Combine(container.Path, filename);
            if (System.IO.File.Exists(file))
            {
            //open the stream and convert it to a Texture2D
                using (System.IO.FileStream fileStream = new System.IO.FileStream(file, System.IO.FileMode.OpenOrCreate))
                {
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream);
                    // Always reads a 64 × 64 image at four bytes per pixel, so only files saved
                    // from a 64 × 64 texture load as they were saved.
                    byte[] data = reader.ReadBytes(64 * 64 * 4);
                    Texture2D texture = new Texture2D(Game1.INSTANCE.GraphicsDevice, 64, 64);
                    texture.SetData<byte>(data);
                    return texture;
                }
            }
            else
            {
                // A missing file does not throw; the game's un field is returned in its place.
                return Game1.INSTANCE.un;
            }
        
        }
    }
}
