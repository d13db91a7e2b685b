/*
 * Keeps named per-instance arrays of typed values for hardware instancing. Each array can describe
 * its layout as vertex elements, upload itself to a dynamic vertex buffer, or push itself into an
 * effect parameter. A derived class calls GetProperty<T> with a name. The first call builds the
 * matching typed property by reflection from a static map of element type to property class and
 * gives it a zeroed array of Size elements; later calls return the stored one. The properties live
 * in a case-insensitive keyed collection that other code in the assembly reaches through
 * Properties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;

namespace Zalsato.Xna.Framework.Graphics
{
    /// <summary>
    /// Derived classes pass the instance count to the constructor, and every property created later
    /// gets an array of exactly that many elements.
    /// </summary>
    public abstract class InstancedData
    {
        #region Nested Types

        /// <summary>
        /// The non-generic base lets one collection hold properties of different element types and
        /// lets callers drive them through Object values.
        /// </summary>
        public abstract class InstancedDataProperty
        {
            #region Fields

            private String m_name;
            private Type m_targetType;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// The constructor is internal, so only types in this assembly can derive from it.
            /// </summary>
            internal InstancedDataProperty(String name, Type targetType)
            {
                m_name = name;
                m_targetType = targetType;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// Byte size of one array element as marshalled to unmanaged memory.
            /// </summary>
            protected internal abstract Int32 SizeOf { get; }

            public String Name
            {
                get { return m_name; }
            }

            public Type TargetType
            {
                get { return m_targetType; }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// Returns the whole element array boxed as Object.
            /// </summary>
            protected internal abstract Object GetValue();

            protected internal abstract void SetValue(Object value);

            /// <summary>
            /// Subclasses cast value to their own array type, so passing an array of another
            /// element type throws InvalidCastException.
            /// </summary>
            protected internal abstract void SetEffectParameterValue(EffectParameter parameter, Object value);

            /// <summary>
            /// stream is the vertex stream index. usageIndex is advanced once per element produced,
            /// so calls that share one counter receive consecutive texture coordinate indices.
            /// </summary>
            protected internal abstract VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex);

            protected internal abstract void SetDataStream(DynamicVertexBuffer stream);

            #endregion Methods
        }

        /// <summary>
        /// TargetType is T[] because each property holds one value per instance.
        /// </summary>
        public abstract class InstancedDataProperty<T> : InstancedDataProperty where T : struct
        {
            #region Fields

            private Int32 m_sizeOf;
            private T[] m_value;

            #endregion Fields

            #region Constructors

            internal InstancedDataProperty(String name)
                : base(name, typeof(T[]))
            {
                // Marshal.SizeOf gives the unmanaged size, for example 16 for Vector4 and 64 for
                // Matrix, and 4 for Boolean because it marshals as a four-byte value.
                m_sizeOf = Marshal.SizeOf(default(T));
            }

            #endregion Constructors

            #region Properties

            protected internal override Int32 SizeOf
            {
                get { return m_sizeOf; }
            }

            #endregion Properties

            #region Methods

            /// <summary>
            /// A null value passes the cast and is stored; any other array type throws
            /// InvalidCastException.
            /// </summary>
            protected internal override void SetValue(Object value)
            {
                Value = (T[])value;
            }

            protected internal override Object GetValue()
            {
                return Value;
            }

            /// <summary>
            /// The setter stores the given array reference as is and does not compare its length
            /// with Size.
            /// </summary>
            public T[] Value
            {
                get { return m_value; }
                set { m_value = value; }
            }

            /// <summary>
            /// Writes all Value.Length elements from offset 0. Discard lets the driver drop the
            /// buffer's old contents instead of waiting on draws that still read them. A null Value
            /// throws here when Length is read.
            /// </summary>
            protected internal override void SetDataStream(DynamicVertexBuffer stream)
            {
                stream.SetData<T>(Value, 0, Value.Length, SetDataOptions.Discard);
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Object value)
            {
                SetEffectParameterValue(parameter, (T[])value);
            }

            /// <summary>
            /// Typed hook that each concrete property implements for its own element type.
            /// </summary>
            protected internal abstract void SetEffectParameterValue(EffectParameter parameter, T[] value);

            #endregion Methods
        }

        internal class QuaternionInstancedDataProperty : InstancedDataProperty<Quaternion>
        {
            #region Constructors

            internal QuaternionInstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// A quaternion is laid out as one four-float element at offset 0 in its stream.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                // The post-increment gives this element the current index and moves the caller's
                // counter on, so usageIndex 2 yields TEXCOORD2 and leaves 3.
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Quaternion[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class Vector2InstancedDataProperty : InstancedDataProperty<Vector2>
        {
            #region Constructors

            internal Vector2InstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// A Vector2 fills one two-float element at offset 0.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Vector2[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class Vector3InstancedDataProperty : InstancedDataProperty<Vector3>
        {
            #region Constructors

            internal Vector3InstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// A Vector3 fills one three-float element at offset 0.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Vector3, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Vector3[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class Vector4InstancedDataProperty : InstancedDataProperty<Vector4>
        {
            #region Constructors

            internal Vector4InstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// A Vector4 fills one four-float element at offset 0.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Vector4[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class BooleanInstancedDataProperty : InstancedDataProperty<Boolean>
        {
            #region Constructors

            internal BooleanInstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// A Boolean is declared with Single format, so the element describes its four
            /// marshalled bytes as one float.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Boolean[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class Int32InstancedDataProperty : InstancedDataProperty<Int32>
        {
            #region Constructors

            internal Int32InstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// An Int32 is also declared with Single format, so its four bytes are described as one
            /// float rather than converted.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Int32[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class SingleInstancedDataProperty : InstancedDataProperty<Single>
        {
            #region Constructors

            internal SingleInstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// A Single maps directly to one float element at offset 0.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                return new[] { new VertexElement(stream, 0, VertexElementFormat.Single, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++), };
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Single[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        internal class MatrixInstancedDataProperty : InstancedDataProperty<Matrix>
        {
            #region Constructors

            internal MatrixInstancedDataProperty(String name)
                : base(name)
            { }

            #endregion Constructors

            #region Fields

            /// <summary>
            /// Byte width of one matrix row of four floats, used to step the element offsets.
            /// </summary>
            private const Int16 SizeOfVector4 = 16;

            #endregion Fields

            #region Methods

            /// <summary>
            /// A matrix is split into four Vector4 rows at offsets 0, 16, 32 and 48, which cover
            /// its 64 bytes. It consumes four usage indices, so usageIndex 1 produces TEXCOORD1 to
            /// TEXCOORD4 and leaves the counter at 5.
            /// </summary>
            protected internal override VertexElement[] GetVertexDeclaration(Int16 stream, ref Byte usageIndex)
            {
                var elements = new VertexElement[4];
                var offset = 0x0;
                for (var element = 0x0; element < elements.Length; element++, offset += SizeOfVector4)
                    elements[element] = new VertexElement(stream, (Int16)offset, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, usageIndex++);
                return elements;
            }

            protected internal override void SetEffectParameterValue(EffectParameter parameter, Matrix[] value)
            {
                parameter.SetValue(value);
            }

            #endregion Methods
        }

        /// <summary>
        /// Keys compare ordinally and ignore case, so "Color" and "color" name the same property,
        /// and adding a second one with that key throws ArgumentException.
        /// </summary>
        public class InstancedDataPropertyCollection : KeyedCollection<String, InstancedDataProperty>
        {
            #region Constructors

            internal InstancedDataPropertyCollection()
                : base(StringComparer.OrdinalIgnoreCase)
            { }

            #endregion Constructors

            #region Methods

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string", Justification = "The type of the key parameter is specified exactly to avoid type mismatching.")]
            protected override String GetKeyForItem(InstancedDataProperty item)
            {
                // A property's key is its Name, fixed at construction.
                return item.Name;
            }

            #endregion Methods
        }

        #endregion Nested Types

        #region Fields

        /// <summary>
        /// Maps each supported element type to the property class that handles it. It is filled
        /// once by the static constructor, and the element types listed there are the only ones
        /// GetProperty&lt;T&gt; accepts.
        /// </summary>
        private static Dictionary<Type, Type> propertyTypes;

        #endregion Fields

        #region Fields

        /// <summary>
        /// Holds every property created through GetProperty&lt;T&gt;, keyed by name.
        /// </summary>
        private InstancedDataPropertyCollection properties = new InstancedDataPropertyCollection();
        private Int32 size;

        #endregion Fields

        #region Constructors

        static InstancedData()
        {
            propertyTypes = new Dictionary<Type, Type>();

            propertyTypes.Add(typeof(Quaternion), typeof(QuaternionInstancedDataProperty));
            propertyTypes.Add(typeof(Vector2), typeof(Vector2InstancedDataProperty));
            propertyTypes.Add(typeof(Vector3), typeof(Vector3InstancedDataProperty));
            propertyTypes.Add(typeof(Vector4), typeof(Vector4InstancedDataProperty));
            propertyTypes.Add(typeof(Boolean), typeof(BooleanInstancedDataProperty));
            propertyTypes.Add(typeof(Int32), typeof(Int32InstancedDataProperty));
            propertyTypes.Add(typeof(Single), typeof(SingleInstancedDataProperty));
            propertyTypes.Add(typeof(Matrix), typeof(MatrixInstancedDataProperty));
        }

        /// <summary>
        /// size is the instance count and becomes the length of every array allocated by
        /// GetProperty&lt;T&gt;; a size of 0 gives empty arrays.
        /// </summary>
        protected InstancedData(Int32 size)
        {
            this.size = size;
        }

        #endregion Constructors

        #region Properties

        public Int32 Size
        {
            get { return size; }
        }

        #endregion Properties

        #region Methods

        protected InstancedDataProperty<T> GetProperty<T>(String name) where T : struct
        {
            // The lookup ignores case. If the name already exists with another element type, the
            // as cast returns null instead of throwing.
            if (properties.Contains(name))
                return properties[name] as InstancedDataProperty<T>;

            // An element type missing from the map, such as Byte, throws KeyNotFoundException
            // here.
            var type = propertyTypes[typeof(T)];

            // The property constructors are internal, so NonPublic is required to find the one
            // taking a single String.
            var constructor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(String) }, null);
            if (constructor == null)
                throw new InvalidOperationException();

            var property = constructor.Invoke(new Object[] { name, }) as InstancedDataProperty<T>;
            // Array.CreateInstance returns zero-filled elements, so a new property starts with
            // default values for all Size instances.
            property.SetValue(Array.CreateInstance(typeof(T), size));

            // The property is stored before returning, so the next call with this name finds it
            // instead of allocating again.
            properties.Add(property);
            return property;
        }

        /// <summary>
        /// Returns the live collection rather than a copy, so changes made through it affect this
        /// instance.
        /// </summary>
        internal InstancedDataPropertyCollection Properties
        {
            get { return properties; }
        }

        #endregion Methods
    }
}
