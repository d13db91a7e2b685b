/*
 * Implements a retained-mode UI control for an XNA game: controls form a tree, each node caches
 * its look in an offscreen texture, and the tree is composited onto the screen. Setters that
 * change appearance or size call Invalidate, which flags the control and every ancestor. Prepare
 * then walks down the flagged part of the tree and re-renders each control's skin, background
 * image and text into its render target through DrawCore. Draw blits the cached textures at
 * absolute positions, parents before children, so Prepare has to run earlier in the frame and
 * outside the SpriteBatch that Draw uses. Resizing a control hands its old size to each child, and
 * each child re-applies its dock or anchor rule against the new size.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Point = Microsoft.Xna.Framework.Point;
using Size = Zalsato.Xna.Framework.UI.Size;
using Zalsato.Xna.Framework.Graphics;

namespace Zalsato.Xna.Framework.UI
{
    /// <summary>
    /// Holds its children in Controls and its position relative to Parent. It also keeps a render
    /// target plus texture pair that stays valid until the next Invalidate.
    /// </summary>
    public class Control : DrawableGameComponent
    {
        /// <summary>
        /// Null for a root control. AbsoluteLocation, the dock and anchor layout and Invalidate
        /// propagation all branch on this being null.
        /// </summary>
        private Control parent = null;

        /// <summary>
        /// Assigned only in Initialize, so Focused, Draw and DrawCore cannot be used before
        /// Initialize has run.
        /// </summary>
        private IInternalUIService uiService = null;
        private string name = null;
        private object tag = null;
        private string text = null;
        private ContentAlignment textAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Content path of the SpriteFont used for Text. DrawCore loads it through the game's
        /// content manager on every render.
        /// </summary>
        private string fontAsset = @".\Content\Fonts\control";
        private Color fontColor = Color.White;
        private Color backColor = Color.TransparentBlack;
        /// <summary>
        /// Content path of the skin texture that DrawCore nine-slices around the control.
        /// </summary>
        private string skinAsset = @".\Content\Textures\skin";
        /// <summary>
        /// Source region inside the skin texture that is cut into nine pieces. By default it is the
        /// 256 by 256 square at the origin.
        /// </summary>
        private Rectangle skinRectangle = new Rectangle(0, 0, 256, 256);
        /// <summary>
        /// Border thickness used both to slice the skin and to shrink the control into
        /// ClientBounds.
        /// </summary>
        private Padding skinMargin = new Padding(8);
        /// <summary>
        /// Chooses how the centre slice of the skin is drawn. In DrawCore only Stretch draws
        /// anything.
        /// </summary>
        private ImageLayout clientAreaSkinLayout = ImageLayout.None;
        /// <summary>
        /// Chooses how the four edge slices are drawn: Stretch scales them, Tile repeats them with
        /// wrap addressing, and other values skip them.
        /// </summary>
        private ImageLayout nonClientAreaSkinLayout = ImageLayout.Stretch;
        private string backgroundImageAsset = null;
        private ImageLayout backgroundImageLayout = ImageLayout.None;
        private ContentAlignment backgroundImageAlign = ContentAlignment.MiddleCenter;
        /// <summary>
        /// Created in the constructor and never replaced, so it is non-null for the control's whole
        /// life.
        /// </summary>
        private ControlCollection controls = null;
        private Point location = new Point();
        private Size size = new Size();
        private Size minimumSize = new Size();
        private Size maximumSize = new Size();
        private AnchorStyle anchor = AnchorStyle.None;
        private DockStyle dock = DockStyle.None;
        private bool tabStop = false;
        private int tabIndex = 0;
        private Padding padding = new Padding();
        /// <summary>
        /// The offscreen surface DrawCore renders into. Prepare recreates it whenever the control's
        /// width or height no longer matches it.
        /// </summary>
        private RenderTarget2D renderTarget = null;
        /// <summary>
        /// Snapshot of renderTarget taken after each render. Draw only blits it and draws nothing
        /// if Prepare has never run.
        /// </summary>
        private Texture2D texture = null;
        /// <summary>
        /// Starts true so that the first Prepare renders the control. Invalidate and
        /// OnVisibleChanged set it to the current Visible value, so a hidden control is never
        /// re-rendered.
        /// </summary>
        private bool invalidate = true;

        /// <summary>
        /// A name is required: null or empty throws ArgumentNullException. The child collection is
        /// created with this control as its owner.
        /// </summary>
        public Control(Game game, string name)
            : base(game)
        {
            if (string.IsNullOrEmpty(name)) 
                throw new ArgumentNullException("name");
            this.name = name;
            this.controls = new ControlCollection(this);
        }

        public Control Parent
        {
            get { return parent; }
            // Only code in this assembly can reparent. Layout is recomputed only when the parent
            // actually changes.
            internal set
            {
                if (parent != value)
                {
                    parent = value;
                    // For a docked control this snaps it to the new parent's edges. For an
                    // anchored one, the offsets come from the parent's width and height compared
                    // with the size passed in.
                    OnParentSized(ref size);
                }
            }
        }

        public string Name
        {
            get { return name; }
        }

        public object Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public ControlCollection Controls
        {
            get { return controls; }
        }

        /// <summary>
        /// Relative to the parent's top-left corner, or absolute for a root. Setting it neither
        /// invalidates nor triggers layout.
        /// </summary>
        public Point Location
        {
            get { return location; }
            set { location = value; }
        }

        public int Left
        {
            get { return location.X; }
        }

        /// <summary>
        /// Exclusive right edge in parent coordinates. For example, Location.X 10 and Width 50 give
        /// 60.
        /// </summary>
        public int Right
        {
            get { return location.X + size.Width; }
        }

        public int Top
        {
            get { return location.Y; }
        }

        public int Bottom
        {
            get { return location.Y + size.Height; }
        }

        /// <summary>
        /// Every change re-renders the control and lets each child re-lay itself out. Setting the
        /// same size does nothing.
        /// </summary>
        public Size Size
        {
            get { return size; }
            set
            {
                if (size != value)
                {
                    // Children are given this control's previous size, so each can compare it with
                    // the new Width and Height. For example, when the control grows from 200 to
                    // 250 wide, a child anchored Right only moves 50 pixels right.
                    Size oldSize = size;
                    size = value;
                    Invalidate();

                    for (int i = 0; i < controls.Count; i++)
                        controls[i].OnParentSized(ref oldSize);
                }
            }
        }

        public int Width
        {
            get { return size.Width; }
        }

        public int Height
        {
            get { return size.Height; }
        }

        public Rectangle Bounds
        {
            get { return new Rectangle(Left, Top, Width, Height); }
        }

        /// <summary>
        /// Screen position obtained by summing Location up the parent chain. For example, a child
        /// at (5,5) inside a root at (10,10) gives (15,15).
        /// </summary>
        protected Point AbsoluteLocation
        {
            get
            {
                if (parent == null)
                    return location;
                else
                    return new Point(AbsoluteLeft, AbsoluteTop);
            }
        }

        protected int AbsoluteLeft
        {
            get
            {
                if (parent == null)
                    return location.X;
                else
                    return parent.AbsoluteLeft + location.X;
            }
        }

        protected int AbsoluteTop
        {
            get
            {
                if (parent == null)
                    return location.Y;
                else
                    return parent.AbsoluteTop + location.Y;
            }
        }

        /// <summary>
        /// The local name location shadows the field here, so the absolute position is used, not
        /// the relative one.
        /// </summary>
        protected Rectangle AbsoluteBounds
        {
            get
            {
                Point location = AbsoluteLocation;
                return new Rectangle(location.X, location.Y, Width, Height);
            }
        }

        /// <summary>
        /// Area inside the skin border, in the control's own coordinates. With margins of 8 on
        /// every side, a 100 by 40 control gives (8,8,84,24). Text is drawn inside this area.
        /// </summary>
        public Rectangle ClientBounds
        {
            get { return new Rectangle(
                skinMargin.Left, skinMargin.Top, 
                Width - skinMargin.Horizontal, 
                Height - skinMargin.Vertical); }
        }

        public string Text
        {
            get { return text; }
            set
            {
                if (text != value)
                {
                    text = value;
                    Invalidate();
                }
            }
        }

        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                if (textAlign != value)
                {
                    textAlign = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// A control that is disabled or hidden cannot take focus. The Focused setter and Focus
        /// depend on this.
        /// </summary>
        public virtual bool CanFocus
        {
            get { return Enabled && Visible; }
        }

        public bool Focused
        {
            // Focus lives in the UI service as a single active control, so giving one control
            // focus takes it from any other.
            get { return uiService.ActiveControl == this; }
            set
            {
                // Setting false clears the active control only if this control holds focus. When
                // CanFocus is false, nothing changes.
                if (CanFocus && Focused != value)
                    uiService.ActiveControl = value ? this : null;
            }
        }

        public int TabIndex
        {
            get { return tabIndex; }
            set { tabIndex = value; }
        }

        public AnchorStyle Anchor
        {
            get { return anchor; }
            set
            {
                if (anchor != value)
                {
                    anchor = value;
                    // Anchoring and docking exclude each other, so a new anchor clears any dock.
                    // OnDockChanged does nothing for None, and the control keeps the position and
                    // size its dock gave it.
                    Dock = DockStyle.None;
                }
            }
        }

        public DockStyle Dock
        {
            get { return dock; }
            set
            {
                if (dock != value)
                {
                    dock = value;
                    // Snaps the control to the parent at once. Setting Dock on a control without a
                    // parent only stores the value, and it is applied when a parent is set.
                    OnDockChanged();
                }
            }
        }

        /// <summary>
        /// Strict ancestor test: the walk starts at the argument's parent, so a.Contains(a) is
        /// false and a null argument gives false.
        /// </summary>
        public bool Contains(Control control)
        {
            while (control != null)
            {
                control = control.Parent;
                if (control == null)
                    return false;
                if (control == this)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns whether focus was actually taken. It returns false when the control is disabled
        /// or hidden.
        /// </summary>
        public bool Focus()
        {
            Focused = true;

            return Focused;
        }

        /// <summary>
        /// Unlike Contains, the walk starts at the argument itself, so a.IsDescendant(a) is true.
        /// </summary>
        public bool IsDescendant(Control descendant)
        {
            for (Control control = descendant; control != null; control = control.Parent)
            {
                if (control == this)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Converts a screen point into this control's coordinates by subtracting the absolute
        /// offset. For a control at absolute (15,15), the point (20,30) becomes (5,15).
        /// </summary>
        public Point PointToClient(Point point)
        {
            point.X = point.X - AbsoluteLeft;
            point.Y = point.Y - AbsoluteTop;

            return point;
        }

        public Point PointToScreen(Point point)
        {
            point.X = point.X + AbsoluteLeft;
            point.Y = point.Y + AbsoluteTop;

            return point;
        }

        /// <summary>
        /// Same conversion as PointToClient, applied to a rectangle's position. The size is
        /// unchanged.
        /// </summary>
        public Rectangle RectangleToClient(Rectangle rectangle)
        {
            rectangle.Offset(-AbsoluteLeft, -AbsoluteTop);

            return rectangle;
        }

        public Rectangle RectangleToScreen(Rectangle rectangle)
        {
            rectangle.Offset(AbsoluteLeft, AbsoluteTop);

            return rectangle;
        }

        /// <summary>
        /// Moves this control to the end of its parent's list. Draw paints children in list order,
        /// so the last child is drawn over its siblings.
        /// </summary>
        public void BringToFront()
        {
            if (parent != null)
            {
                int index = parent.Controls.IndexOf(this);
                if (index != -1)
                {
                    parent.Controls.RemoveAt(index);
                    // Inserting at Count after removal appends, so the control ends up last.
                    parent.Controls.Insert(parent.Controls.Count, this);
                }
            }
        }

        /// <summary>
        /// Moves this control to index 0, so every sibling is drawn over it.
        /// </summary>
        public void SendToBack()
        {
            if (parent != null)
            {
                int index = parent.Controls.IndexOf(this);
                if (index != -1)
                {
                    parent.Controls.RemoveAt(index);
                    parent.Controls.Insert(0, this);
                }
            }
        }

        /// <summary>
        /// Re-applies layout after the parent was resized. oldSize is the parent's previous size,
        /// and the parent's Width and Height are already the new ones. A docked control is simply
        /// re-docked.
        /// </summary>
        private void OnParentSized(ref Size oldSize)
        {
            if (dock != DockStyle.None)
            {
                OnDockChanged();
                return;
            }

            // A control taken out of its parent has nothing to follow.
            if (parent == null)
                return;

            Point offset = Point.Zero;
            Size delta = Size.Empty;

            // Anchored Right but not Left: the control slides by the parent's width change and
            // keeps its distance to the right edge. Anchored both ways: it keeps its position and
            // its width stretches by the change.
            if ((anchor & AnchorStyle.Right) != 0)
            {
                if ((anchor & AnchorStyle.Left) == 0)
                {
                    offset.X = parent.Width - oldSize.Width;
                }
                else
                {
                    delta.Width = parent.Width - oldSize.Width;
                }
            }

            // The same rule vertically: Bottom alone moves the control, and Top plus Bottom
            // stretches its height.
            if ((anchor & AnchorStyle.Bottom) != 0)
            {
                if ((anchor & AnchorStyle.Top) == 0)
                {
                    offset.Y = parent.Height - oldSize.Height;
                }
                else
                {
                    delta.Height = parent.Height - oldSize.Height;
                }
            }

            // With no horizontal anchor the control stays centred and moves by half the width
            // change. For an odd Width, the change is pushed one further from zero before halving.
            // For example, Width 5 and a change of 11 give (11+1)>>1 = 6, while Width 4 gives
            // 11>>1 = 5.
            if ((anchor & AnchorStyle.Left) == 0 && (anchor & AnchorStyle.Right) == 0)
            {
                int num = parent.Width - oldSize.Width;
                if (Width % 2 != 0 && num != 0)
                {
                    // num / |num| is the sign of num, so this adds 1 for growth and subtracts 1
                    // for shrinking. A change of -11 becomes -12, then -6.
                    num += num / Math.Abs(num);
                }
                // An arithmetic shift rounds toward negative infinity, so an odd negative change
                // such as -11 for an even Width gives -6.
                offset.X = num >> 1;
            }

            // The vertical counterpart of the centring rule, using Height to decide the odd-size
            // adjustment.
            if ((anchor & AnchorStyle.Top) == 0 && (anchor & AnchorStyle.Bottom) == 0)
            {
                int num = parent.Height - oldSize.Height;
                if (Height % 2 != 0 && num != 0)
                {
                    num += num / Math.Abs(num);
                }
                offset.Y = num >> 1;
            }

            if (offset != Point.Zero)
            {
                // The location field is written directly, so moving the control does not
                // invalidate it.
                location.X += offset.X;
                location.Y += offset.Y;
            }

            if (!delta.IsEmpty)
            {
                // This goes through the Size setter, which invalidates the control and passes its
                // old size on to its own children, so layout cascades down the tree.
                Size += delta;
                Invalidate();
            }
        }

        /// <summary>
        /// Moves and resizes the control to fill the edge of the parent chosen by dock. Offsets are
        /// computed from the current location, so the control ends at an absolute spot within the
        /// parent.
        /// </summary>
        private void OnDockChanged()
        {
            if (parent == null)
                return;

            Point offset = Point.Zero;
            Size delta = Size.Empty;

            switch (dock)
            {
                case DockStyle.None:
                    break;
                // Left dock puts the control at (0,0) and gives it the parent's full height,
                // keeping its width. Top does the same with width.
                case DockStyle.Left:
                    offset.X = 0 - location.X;
                    offset.Y = 0 - location.Y;
                    delta.Height = parent.Height - Height;
                    break;
                case DockStyle.Top:
                    offset.X = 0 - location.X;
                    offset.Y = 0 - location.Y;
                    delta.Width = parent.Width - Width;
                    break;
                // Right dock places the left edge at parent.Width - Width. For a 300-wide parent
                // and a 50-wide control, the control ends up at x = 250.
                case DockStyle.Right:
                    offset.X = (parent.Width - Width) - Location.X;
                    offset.Y = 0 - Location.Y;
                    delta.Height = parent.Height - Height;
                    break;
                case DockStyle.Bottom:
                    offset.X = 0 - Location.X;
                    offset.Y = (parent.Height - Height) - Location.Y;
                    delta.Width = parent.Width - Width;
                    break;
                // Fill puts the control at (0,0) with the parent's size, so both dimensions change
                // in a single Size assignment.
                case DockStyle.Fill:
                    offset.X = 0 - location.X;
                    offset.Y = 0 - location.Y;
                    delta = parent.Size - Size;
                    break;
            }

            if (offset != Point.Zero)
            {
                location.X += offset.X;
                location.Y += offset.Y;
            }

            if (!delta.IsEmpty)
            {
                Size += delta;
                Invalidate();
            }
        }

        /// <summary>
        /// Marks every ancestor up to the root, so that Prepare, which only walks down from flagged
        /// nodes, reaches this control.
        /// </summary>
        private void Invalidate()
        {
            if (parent != null)
                parent.Invalidate();

            // Hidden controls are left unflagged. OnVisibleChanged flags them again when they
            // become visible.
            invalidate = Visible;
        }

        protected override void OnVisibleChanged(object sender, EventArgs args)
        {
            base.OnVisibleChanged(sender, args);

            invalidate = Visible;
        }

        /// <summary>
        /// Releases the cached texture and render target and disposes every child, so disposing a
        /// root frees the whole tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (texture != null)
                    texture.Dispose();
                if (renderTarget != null)
                    renderTarget.Dispose();
                for (int i = 0; i < controls.Count; i++)
                    controls[i].Dispose();
            }

            base.Dispose(disposing);
        }

        public override void Initialize()
        {
            // The service is looked up before base.Initialize, so whatever the base triggers can
            // already use it. Children are initialized after their parent.
            uiService = Game.GetService<IInternalUIService>();
            base.Initialize();
            for (int i = 0; i < controls.Count; i++)
                controls[i].Initialize();
        }

        /// <summary>
        /// Children are updated in list order after the control itself. Disabled children and their
        /// subtrees are skipped.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            for (int i = 0; i < controls.Count; i++)
                if (controls[i].Enabled)
                    controls[i].Update(gameTime);
        }

        /// <summary>
        /// Expects uiService.SpriteBatch to have been begun by the caller. Draws the cached texture
        /// at its absolute position, then visible children on top in list order. A hidden child
        /// skips its whole subtree.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            if (texture != null)
            {
                Point p = AbsoluteLocation;
                uiService.SpriteBatch.Draw(texture, new Vector2(p.X, p.Y), Color.White);
            }

            for (int i = 0; i < controls.Count; i++)
            {
                if (!controls[i].Visible) continue;
                controls[i].Draw(gameTime);
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Must run before Draw in a frame: it switches the device's render target, which cannot
        /// happen while the screen SpriteBatch is drawing. It does nothing unless this control was
        /// invalidated.
        /// </summary>
        internal void Prepare(GameTime gameTime)
        {
            if (invalidate)
            {
                // The target is rebuilt when it is missing or when its dimensions no longer match
                // the control's. PreserveContents keeps the surface intact between renders.
                if (renderTarget == null ||
                    renderTarget.Width != this.Width ||
                    renderTarget.Height != this.Height)
                {
                    // The old texture and target are released before a new target is made at the
                    // current size. A zero Width or Height is passed to the RenderTarget2D
                    // constructor as is.
                    if (texture != null) texture.Dispose();
                    if (renderTarget != null) renderTarget.Dispose();

                    renderTarget = new RenderTarget2D(
                        GraphicsDevice,
                        this.Width,
                        this.Height,
                        1,
                        GraphicsDevice.PresentationParameters.BackBufferFormat,
                        GraphicsDevice.PresentationParameters.MultiSampleType,
                        GraphicsDevice.PresentationParameters.MultiSampleQuality,
                        RenderTargetUsage.PreserveContents);
                }

                // Render target 0 is redirected, so DrawCore paints into the control's own surface
                // starting at (0,0).
                GraphicsDevice.SetRenderTarget(0, renderTarget);
                try
                {
                    // The clear colour is backColor, which by default is fully transparent, so
                    // unskinned areas let the parent show through.
                    GraphicsDevice.Clear(backColor);

                    DrawCore(gameTime);
                }
                finally
                {
                    // The finally block always returns the device to the back buffer and refreshes
                    // texture, even if DrawCore throws.
                    GraphicsDevice.SetRenderTarget(0, null);
                    texture = renderTarget.GetTexture();
                }

                {
                    // Children render after the parent has released the device target, each into
                    // its own surface. A child that was not invalidated keeps its old texture.
                    for (int i = 0; i < controls.Count; i++)
                        controls[i].Prepare(gameTime);
                }

                // The flag is cleared only after the control and its subtree have rendered. An
                // exception above therefore leaves it set, and the render is retried on the next
                // Prepare.
                invalidate = false;
            }
        }

        /// <summary>
        /// Renders the control in local coordinates using its own SpriteBatch Begin and End: the
        /// nine-slice skin, then the background image, then the text. Subclasses can override it to
        /// change what is rendered.
        /// </summary>
        protected virtual void DrawCore(GameTime gameTime)
        {
            // Loaded on every render. Repeated loads of the same asset go through the content
            // manager.
            Texture2D skin = Game.GetContent().Load<Texture2D>(skinAsset);

            uiService.SpriteBatch.Begin(
                    SpriteBlendMode.AlphaBlend,
                    SpriteSortMode.Deferred,
                    SaveStateMode.SaveState);

            // The destination is the whole control, so slices are placed in local coordinates from
            // (0,0).
            Rectangle renderArea = new Rectangle(0, 0, Width, Height);
            switch (clientAreaSkinLayout)
            {
                case ImageLayout.None:
                    break;
                case ImageLayout.Center:
                    break;
                case ImageLayout.Stretch:
                    // The skin's centre slice is stretched over the control's centre area. For a
                    // 100 by 40 control with margins of 8, source (8,8,240,240) maps to
                    // destination (8,8,84,24).
                    uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.MiddleCenter),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.MiddleCenter),
                        Color.White);

                    break;
                case ImageLayout.Tile:
                    break;
                case ImageLayout.Zoom:
                    break;
            }

            // Corners are always drawn at their exact margin size, whatever the layouts are. For
            // example, the top-left corner maps source (0,0,8,8) to destination (0,0,8,8).
            uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.TopLeft),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.TopLeft),
                        Color.White);

            // With margins of 8, a 100-wide control puts this corner at destination (92,0,8,8),
            // taken from source (248,0,8,8).
            uiService.SpriteBatch.Draw(skin,
                GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.TopRight),
                GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.TopRight),
                Color.White);

            uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.BottomLeft),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.BottomLeft),
                        Color.White);

            uiService.SpriteBatch.Draw(skin,
                GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.BottomRight),
                GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.BottomRight),
                Color.White);


            switch (nonClientAreaSkinLayout)
            {
                case ImageLayout.None:
                    break;
                case ImageLayout.Center:
                    break;
                case ImageLayout.Stretch:
                    // Edge slices are stretched along one axis only. The top edge keeps the top
                    // margin height while its width goes from 240 to Width minus the horizontal
                    // margins.
                    uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.TopCenter),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.TopCenter),
                        Color.White);

                    uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.MiddleLeft),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.MiddleLeft),
                        Color.White);

                    uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.MiddleRight),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.MiddleRight),
                        Color.White);

                    uiService.SpriteBatch.Draw(skin,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.BottomCenter),
                        GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.BottomCenter),
                        Color.White);
                    break;
                case ImageLayout.Tile:

                    // Sampler 0's addressing is saved before being set to Wrap, and the finally
                    // block puts it back. Later drawing with sampler 0 therefore sees the earlier
                    // settings.
                    TextureAddressMode oldAddressU = GraphicsDevice.SamplerStates[0].AddressU;
                    TextureAddressMode oldAddressV = GraphicsDevice.SamplerStates[0].AddressV;
                    GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
                    GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

                    try
                    {
                        uiService.SpriteBatch.Draw(skin,
                            GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.TopCenter),
                            GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.TopCenter),
                            Color.White);

                        uiService.SpriteBatch.Draw(skin,
                            GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.MiddleLeft),
                            GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.MiddleLeft),
                            Color.White);

                        uiService.SpriteBatch.Draw(skin,
                            GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.MiddleRight),
                            GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.MiddleRight),
                            Color.White);

                        uiService.SpriteBatch.Draw(skin,
                            GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.BottomCenter),
                            GetAlignmentRectangle(ref skinRectangle, ref skinMargin, ContentAlignment.BottomCenter),
                            Color.White);
                    }
                    finally
                    {
                        GraphicsDevice.SamplerStates[0].AddressU = oldAddressU;
                        GraphicsDevice.SamplerStates[0].AddressV = oldAddressV;
                    }

                    break;
                case ImageLayout.Zoom:
                    break;
            }

            // The background image is drawn only when an asset is named. Only Stretch draws it.
            if (!string.IsNullOrEmpty(backgroundImageAsset))
            {
                Texture2D image = Game.GetContent().Load<Texture2D>(backgroundImageAsset);

                switch (backgroundImageLayout)
                {
                    case ImageLayout.None:
                        break;
                    case ImageLayout.Center:
                        break;
                    case ImageLayout.Stretch:
                        // A null source rectangle uses the whole image, stretched into the same
                        // centre area as the skin's centre slice.
                        uiService.SpriteBatch.Draw(image,
                        GetAlignmentRectangle(ref renderArea, ref skinMargin, ContentAlignment.MiddleCenter),
                        null,
                        Color.White);
                        break;
                    case ImageLayout.Tile:
                        break;
                    case ImageLayout.Zoom:
                        break;
                }
            }

            // Text is drawn only when it is non-empty. It is laid out inside ClientBounds with
            // flags from ConvertTo.
            if (!string.IsNullOrEmpty(text))
            {
                SpriteFont font = Game.GetContent().Load<SpriteFont>(fontAsset);

                uiService.SpriteBatch.DrawText(text, font,
                        ClientBounds, fontColor, ConvertTo(textAlign));
            }

            uiService.SpriteBatch.End();
        }

        /// <summary>
        /// Converts a nine-way alignment to text flags. WordBreak is always included, and TopLeft
        /// adds nothing to it. Any value not listed gives just WordBreak.
        /// </summary>
        private static TextFormatFlags ConvertTo(ContentAlignment alignment)
        {
            TextFormatFlags align = TextFormatFlags.WordBreak;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    break;
                case ContentAlignment.TopCenter:
                    align |= TextFormatFlags.HorizontalCenter;
                    break;
                case ContentAlignment.TopRight:
                    align |= TextFormatFlags.Right;
                    break;
                case ContentAlignment.MiddleLeft:
                    align |= TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleCenter:
                    align |= TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.MiddleRight:
                    align |= TextFormatFlags.Right | TextFormatFlags.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                    align |= TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomCenter:
                    align |= TextFormatFlags.HorizontalCenter | TextFormatFlags.Bottom;
                    break;
                case ContentAlignment.BottomRight:
                    align |= TextFormatFlags.Right | TextFormatFlags.Bottom;
                    break;
            }

            return align;
        }

        /// <summary>
        /// Returns one of the nine slices of rectangle cut by margin: corners are margin-sized,
        /// edges span the inner length, and MiddleCenter is the inner area. For (0,0,256,256) with
        /// margins of 8, TopCenter gives (8,0,240,8) and BottomRight gives (248,248,8,8). Any
        /// alignment not listed gives Rectangle.Empty.
        /// </summary>
        private static Rectangle GetAlignmentRectangle(ref Rectangle rectangle, ref Padding margin, ContentAlignment alignment)
        {
            Rectangle result = Rectangle.Empty;
            switch (alignment)
            {
                case ContentAlignment.TopLeft:
                    result = new Rectangle(
                        rectangle.Left, rectangle.Top,
                        margin.Left, margin.Top);
                    break;
                case ContentAlignment.TopCenter:
                    // Both ends are inset by their margins, so this top edge lies between the two
                    // top corners.
                    result = new Rectangle(
                        rectangle.Left + margin.Left, rectangle.Top,
                        rectangle.Width - margin.Horizontal, margin.Top);
                    break;
                case ContentAlignment.TopRight:
                    result = new Rectangle(
                        rectangle.Right - margin.Right, rectangle.Top,
                        margin.Right, margin.Top);

                    break;
                case ContentAlignment.MiddleLeft:
                    result = new Rectangle(
                        rectangle.Left, rectangle.Top + margin.Top,
                        margin.Left, rectangle.Height - margin.Vertical);
                    break;
                case ContentAlignment.MiddleCenter:
                    result = new Rectangle(
                        rectangle.Left + margin.Left, rectangle.Top + margin.Top,
                        rectangle.Width - margin.Horizontal,
                        rectangle.Height - margin.Vertical);
                    break;
                case ContentAlignment.MiddleRight:
                    result = new Rectangle(
                        rectangle.Right - margin.Right, rectangle.Top + margin.Top,
                        margin.Right, rectangle.Height - margin.Vertical);

                    break;
                case ContentAlignment.BottomLeft:
                    // Bottom is exclusive, so Bottom minus the bottom margin is where the bottom
                    // border row begins.
                    result = new Rectangle(
                        rectangle.Left, rectangle.Bottom - margin.Bottom,
                        margin.Left, margin.Bottom);

                    break;
                case ContentAlignment.BottomCenter:
                    result = new Rectangle(
                        rectangle.Left + margin.Left, rectangle.Bottom - margin.Bottom,
                        rectangle.Width - margin.Horizontal, margin.Bottom);
                    break;
                case ContentAlignment.BottomRight:
                    result = new Rectangle(
                        rectangle.Right - margin.Right, rectangle.Bottom - margin.Bottom,
                        margin.Right, margin.Bottom);
                    break;
            }

            return result;
        }
    }
}
