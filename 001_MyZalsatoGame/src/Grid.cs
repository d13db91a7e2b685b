/*
 * Builds a flat line grid once, in world coordinates, and draws it as a line list with a
 * vertex-coloured BasicEffect. The constructor centres the grid on Position in the X–Z plane at
 * height Position.Y and places lines outward from the centre, one cell apart. Draw only refreshes
 * the view and projection from the game's active camera on each call, so the vertex list never
 * changes after construction.
 */
#region Using Statements
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace MyZalsatoGame
{
    public class Grid
    {
        private int Width;
        private int Height;
        private int Rows;
        private int Columns;
        private Vector3 Position;
        private List<VertexPositionColor> vertices;
        private BasicEffect effect;
        Game1 game;

        /// <summary>
        /// Derives the row and column counts from a cell size by integer division. For example,
        /// width 100, height 60 and cell 10 give 6 rows and 10 columns. A cell size larger than the
        /// height or width gives zero, and the divisions in the other constructor then throw.
        /// </summary>
        public Grid(Vector3 Position, int Width, int Height, int gridSize, Game1 game)
            : this( Position, Width, Height, Height / gridSize, Width / gridSize, game)
        {

        }
        public Grid(Vector3 Position, int Width, int Height, int Rows, int Columns, Game1 game)
        {
            this.game = game;
            effect = new BasicEffect(game.GraphicsDevice);
            effect.VertexColorEnabled = true;
            this.Width = Width;
            this.Height = Height;
            this.Rows = Rows;
            this.Columns = Columns;
            this.Position = Position;
            vertices = new List<VertexPositionColor>();
            // The cell sizes are integer divisions too; for example, 100 wide over 10 columns
            // gives 10 units per cell. Zero rows or columns throws DivideByZeroException here.
            int gridWidth = this.Width/this.Columns;
            int gridHeight = this.Height/this.Rows;
            float startWidth = this.Position.X-(this.Width/2f);
            float startHeight = this.Position.Z - (this.Height / 2f);
            float startY = this.Position.Y;
            Color gridColor = Color.Green;
            Color axisColor = Color.White;

            // Lines go out from the centre to both sides, halfCols per side along X and halfRows
            // per side along Z, so an odd count loses one line. For example, 5 columns gives 2
            // lines on each side.
            int halfRows = this.Rows/2;
            int halfCols = this.Columns / 2;

            // This loop and the next place a line every gridWidth along X, one per column.
            for (int j = 1; j <= halfCols; ++j)
            {
                vertices.Add(new VertexPositionColor(new Vector3(this.Position.X + (j * gridWidth), startY, startHeight), gridColor));
                vertices.Add(new VertexPositionColor(new Vector3(this.Position.X + (j * gridWidth), startY, startHeight + this.Height), gridColor));
            }
            for (int j = 1; j <= halfCols; ++j)
            {
                vertices.Add(new VertexPositionColor(new Vector3(this.Position.X - (j * gridWidth), startY, startHeight), gridColor));
                vertices.Add(new VertexPositionColor(new Vector3(this.Position.X - (j * gridWidth), startY, startHeight + this.Height), gridColor));
            }
            // The centre line along Z is split in two: it is red from the near edge to the middle
            // and white from the middle to the far edge.
            vertices.Add(new VertexPositionColor(new Vector3(this.Position.X, startY, startHeight), Color.Red));
            vertices.Add(new VertexPositionColor(new Vector3(this.Position.X, startY, startHeight + (this.Height/2)), Color.Red));
            vertices.Add(new VertexPositionColor(new Vector3(this.Position.X, startY, startHeight + (this.Height / 2)), axisColor));
            vertices.Add(new VertexPositionColor(new Vector3(this.Position.X, startY, startHeight + this.Height), axisColor));
            for (int j = 1; j <= halfRows; ++j)
            {
                vertices.Add(new VertexPositionColor(new Vector3(startWidth, startY, this.Position.Z + (j * gridHeight)), gridColor));
                vertices.Add(new VertexPositionColor(new Vector3(startWidth + this.Width, startY, this.Position.Z + (j * gridHeight)), gridColor));
            }
            for (int j = 1; j <= halfRows; ++j)
            {
                vertices.Add(new VertexPositionColor(new Vector3(startWidth, startY, this.Position.Z - (j * gridHeight)), gridColor));
                vertices.Add(new VertexPositionColor(new Vector3(startWidth + this.Width, startY, this.Position.Z - (j * gridHeight)), gridColor));
            }
            // In the same way, the centre line along X is red on the low-X half and white on the
            // high-X half.
            vertices.Add(new VertexPositionColor(new Vector3(startWidth, startY, this.Position.Z), Color.Red));
            vertices.Add(new VertexPositionColor(new Vector3(startWidth + (this.Width/2), startY, this.Position.Z), Color.Red));
            vertices.Add(new VertexPositionColor(new Vector3(startWidth + (this.Width / 2), startY, this.Position.Z), axisColor));
            vertices.Add(new VertexPositionColor(new Vector3(startWidth + this.Width, startY, this.Position.Z), axisColor));

        }

        public void Draw()
        {
            foreach (EffectPass pass in effect.CurrentTechnique.Passes)
            {
                // World stays at BasicEffect's identity default because the vertices already hold
                // world positions.
                effect.View = game.Viewpoint.ActiveCamera.View;
                effect.Projection = game.Viewpoint.ActiveCamera.Projection;
                pass.Apply();
                // LineList takes two vertices per line, so the primitive count is half of the 4 ×
                // halfCols + 4 × halfRows + 8 vertices.
                game.GraphicsDevice.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.LineList, vertices.ToArray(), 0, vertices.Count/2);
            }
        }
    }
}
