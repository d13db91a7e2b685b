/*
 * Flattens a model's geometry into one position list and one triangle index list. Extract walks
 * each mesh part, reads its vertex positions, and moves them by the mesh's absolute parent bone
 * transform before appending them. It then reads that part's triangle indices, shifts them by the
 * number of positions already in the list, and appends every triangle that has no zero-length
 * edge. Both lists are appended to rather than cleared, so repeated calls can gather several
 * models into the same lists.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework
{
    /// <summary>
    /// Contains method extensions for <see cref="Model"/>.
    /// </summary>
    public static class ModelExtension
    {
        #region Methods

        /// <summary>
        /// Extracts vertex position data and triangle index data from the
        /// specified <see cref="Model"/>.  The data is given in world space.
        /// </summary>
        /// <param name="model">
        /// The <see cref="Model"/> to extract vertex position data from.
        /// </param>
        /// <param name="positions">
        /// Receives the extracted vertex position data.
        /// </param>
        /// <param name="indices">
        /// Receives the extracted triangle index data.
        /// </param>
        public static void Extract(this Model model, List<Vector3> positions, List<int> indices)
        {
            // Absolute transforms combine each bone with all of its parents, so a mesh's positions
            // include every transform above it in the hierarchy.
            Matrix[] transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);

            for (int i = 0; i < model.Meshes.Count; i++)
            {
                ModelMesh mesh = model.Meshes[i];
                Matrix meshTransform = transforms[mesh.ParentBone.Index];

                for (int j = 0; j < mesh.MeshParts.Count; j++)
                {
                    ModelMeshPart part = mesh.MeshParts[j];
                    // Buffer indices count from the part's first vertex, and adding this offset
                    // makes them refer into the combined list. Example: if earlier parts added 24
                    // positions, local index 5 becomes 29.
                    int vertexOffset = positions.Count;

                    Vector3[] meshPositions = new Vector3[part.NumVertices];
                    int vertexStride = part.VertexBuffer.VertexDeclaration.VertexStride;
                    // The start is a byte offset (first vertex times stride), and the stride steps
                    // over the remaining vertex elements, so the leading three floats of each
                    // vertex are taken as its position.
                    part.VertexBuffer.GetData(
                        part.VertexOffset * vertexStride,
                        meshPositions,
                        0,
                        part.NumVertices,
                        vertexStride);
                    // The transform writes back into the same array, so no second buffer is
                    // needed.
                    Vector3.Transform(meshPositions, ref meshTransform, meshPositions);
                    positions.AddRange(meshPositions);

                    // The index size decides the element type and the byte offset per index: 2
                    // bytes for 16-bit and 4 for 32-bit. The two branches are otherwise the same.
                    switch (part.IndexBuffer.IndexElementSize)
                    {
                        case IndexElementSize.SixteenBits:
                        {
                            // Three indices per triangle; the read starts StartIndex indices into
                            // the buffer.
                            ushort[] meshIndices = new ushort[part.PrimitiveCount * 3];
                            part.IndexBuffer.GetData(part.StartIndex * 2, meshIndices, 0, part.PrimitiveCount * 3);

                            for (int k = 0; k < part.PrimitiveCount; k++)
                            {
                                int idx = k * 3;
                                int i2 = meshIndices[idx + 2] + vertexOffset;
                                int i1 = meshIndices[idx + 1] + vertexOffset;
                                int i0 = meshIndices[idx + 0] + vertexOffset;

                                // A triangle with two coincident corners has no area and is
                                // dropped, but its vertices stay in positions.
                                if ((positions[i0] - positions[i1]).IsZeroLength() ||
                                    (positions[i1] - positions[i2]).IsZeroLength() ||
                                    (positions[i2] - positions[i0]).IsZeroLength())
                                {
                                    continue;
                                }

                                // Indices are written in reverse order, which flips each
                                // triangle's winding relative to the buffer.
                                indices.Add(i2);
                                indices.Add(i1);
                                indices.Add(i0);
                            }
                        }
                        break;

                        case IndexElementSize.ThirtyTwoBits:
                        {
                            int[] meshIndices = new int[part.PrimitiveCount * 3];
                            part.IndexBuffer.GetData(part.StartIndex * 4, meshIndices, 0, part.PrimitiveCount * 3);

                            for (int k = 0; k < part.PrimitiveCount; k++)
                            {
                                int idx = k * 3;
                                int i2 = meshIndices[idx + 2] + vertexOffset;
                                int i1 = meshIndices[idx + 1] + vertexOffset;
                                int i0 = meshIndices[idx + 0] + vertexOffset;

                                if ((positions[i0] - positions[i1]).IsZeroLength() ||
                                    (positions[i1] - positions[i2]).IsZeroLength() ||
                                    (positions[i2] - positions[i0]).IsZeroLength())
                                {
                                    continue;
                                }

                                indices.Add(i2);
                                indices.Add(i1);
                                indices.Add(i0);
                            }
                        }
                        break;
                    }
                }
            }
        }

        #endregion Methods
    }
}
