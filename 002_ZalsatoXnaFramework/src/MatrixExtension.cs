using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace Zalsato.Xna.Framework
{
	/// <summary>
	/// Provides access to several additional <see cref="Matrix"/> methods and constants.
	/// </summary>
	public static class MatrixExtension
	{
		#region Fields

		/// <summary>
		/// Represents the zero matrix.
		/// </summary>
		/// <remarks>
		/// <para>
		/// A zero matrix is a <see cref="Matrix"/> that defines a matrix with all its components equal to <c>0.0f</c>.
		/// </para>
		/// </remarks>
		public static readonly Matrix Zero = new Matrix();

		#endregion

		#region Methods

		/// <summary>
		/// Retrieves the axis of the matrix.
		/// </summary>
		/// <param name="matrix">The matrix from which to retrieve the axis.</param>
		/// <param name="axis">The axis to retrieve.</param>
		/// <returns>The vector representing the retrieved axis.</returns>
		/// <seealso cref="GetAxis(ref Matrix,MatrixAxis,out Vector3)"/>
		/// <seealso cref="SetAxis"/>
		public static Vector3 GetAxis(this Matrix matrix, MatrixAxis axis)
		{
			// Each axis is one row of the matrix, so the start index is the axis value times four
			// floats; M41 to M43 is the translation row. Only the first three floats of the row
			// are read, and the fourth column is ignored.
			Vector3 result = Vector3.Zero;

			//this is an unsafe operatation
			//we are extracting X, Y, Z of specified axis
			int start = ((int)axis << 2);

			unsafe
			{
				// The parameter is a by-value copy on the stack, so its address can be taken
				// without fixed.
				Matrix* pointer = &matrix;
				// This relies on XNA Matrix holding its sixteen floats in row-major order (M11,
				// M12, M13, M14, M21 and so on). An axis value outside 0 to 3 reads memory past
				// the struct.
				result.X = *((float*)pointer + start);
				result.Y = *((float*)pointer + start + 1);
				result.Z = *((float*)pointer + start + 2);
			}

			return result;
		}

		/// <summary>
		/// Retrieves the axis of the matrix.
		/// </summary>
		/// <param name="matrix">The matrix from which to retrieve the axis.</param>
		/// <param name="axis">The axis to retrieve.</param>
		/// <param name="result">When the method completes, contains the vector representing the retrieved axis.</param>
		/// <seealso cref="GetAxis(Matrix,MatrixAxis)"/>
		/// <seealso cref="SetAxis"/>
		public static void GetAxis(ref this Matrix matrix, MatrixAxis axis, out Vector3 result)
		{
			result = Vector3.Zero;

			//this is an unsafe operatation
			//we are extracting X, Y, Z of specified axis
			int start = ((int)axis << 2);

			unsafe
			{
				// A ref argument may point into a heap object such as an array element or a class
				// field, so it must be pinned while the pointer is in use.
				fixed (Matrix* pointer = &matrix)
				{
					result.X = *((float*)pointer + start);
					result.Y = *((float*)pointer + start + 1);
					result.Z = *((float*)pointer + start + 2);
				}
			}
		}

		/// <summary>
		/// Sets the component of the matrix representing the specified matrix.
		/// </summary>
		/// <param name="matrix">The matrix to set.</param>
		/// <param name="axis">The axis to set.</param>
		/// <param name="value">The new axis value.</param>
		/// <seealso cref="GetAxis(Matrix,MatrixAxis)"/>
		/// <seealso cref="GetAxis(ref Matrix,MatrixAxis,out Vector3)"/>
		public static void SetAxis(ref Matrix matrix, MatrixAxis axis, Vector3 value)
		{
			//this is an unsafe operatation
			//we are setting  X, Y, Z of specified axis
			int start = ((int)axis << 2);

			unsafe
			{
				// The matrix is pinned because the ref may point into the managed heap. As in
				// GetAxis, the axis value must be in 0 to 3, or the writes land outside the
				// struct.
				fixed(Matrix* pointer = &matrix)
				{
					*((float*)pointer + start) = value.X;
					*((float*)pointer + start + 1) = value.Y;
					*((float*)pointer + start + 2) = value.Z;
				}
			}
		}

		/// <summary>
		/// Multiplies a <see cref="Matrix"/> by the upper-left 3x3 elements of another <see cref="Matrix"/>.
		/// </summary>
		/// <param name="matrix1">The first <see cref="Matrix"/> to multiply.</param>
		/// <param name="matrix2">The second <see cref="Matrix"/> to multiply.</param>
		/// <returns>The resulting matrix of the operation.</returns>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static Matrix Multiply33(Matrix matrix1, Matrix matrix2)
		{
			// Only the 3x3 rotation parts are combined. Any translation or fourth column in either
			// input is dropped, and the result is a pure 3x3 with M44 = 1.
			Matrix result = Zero;

			result.M11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M21 + matrix1.M13 * matrix2.M31;
			result.M12 = matrix1.M11 * matrix2.M12 + matrix1.M12 * matrix2.M22 + matrix1.M13 * matrix2.M32;
			result.M13 = matrix1.M11 * matrix2.M13 + matrix1.M12 * matrix2.M23 + matrix1.M13 * matrix2.M33;
			result.M14 = 0.0f;

			result.M21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M21 + matrix1.M23 * matrix2.M31;
			result.M22 = matrix1.M21 * matrix2.M12 + matrix1.M22 * matrix2.M22 + matrix1.M23 * matrix2.M32;
			result.M23 = matrix1.M21 * matrix2.M13 + matrix1.M22 * matrix2.M23 + matrix1.M23 * matrix2.M33;
			result.M24 = 0.0f;

			result.M31 = matrix1.M31 * matrix2.M11 + matrix1.M32 * matrix2.M21 + matrix1.M33 * matrix2.M31;
			result.M32 = matrix1.M31 * matrix2.M12 + matrix1.M32 * matrix2.M22 + matrix1.M33 * matrix2.M32;
			result.M33 = matrix1.M31 * matrix2.M13 + matrix1.M32 * matrix2.M23 + matrix1.M33 * matrix2.M33;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Multiplies a <see cref="Matrix"/> by the upper-left 3x3 elements of another <see cref="Matrix"/>.
		/// </summary>
		/// <param name="matrix1">The first <see cref="Matrix"/> to multiply.</param>
		/// <param name="matrix2">The second <see cref="Matrix"/> to multiply.</param>
		/// <param name="result">When the method completes, contains the resulting matrix of the operation.</param>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static void Multiply33(ref Matrix matrix1, ref Matrix matrix2, out Matrix result)
		{
			// Every product is computed before result is written, so the same variable can be
			// passed as matrix1 or matrix2 and as result without reading entries that were already
			// overwritten.
			float m11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M21 + matrix1.M13 * matrix2.M31;
			float m12 = matrix1.M11 * matrix2.M12 + matrix1.M12 * matrix2.M22 + matrix1.M13 * matrix2.M32;
			float m13 = matrix1.M11 * matrix2.M13 + matrix1.M12 * matrix2.M23 + matrix1.M13 * matrix2.M33;
			
			float m21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M21 + matrix1.M23 * matrix2.M31;
			float m22 = matrix1.M21 * matrix2.M12 + matrix1.M22 * matrix2.M22 + matrix1.M23 * matrix2.M32;
			float m23 = matrix1.M21 * matrix2.M13 + matrix1.M22 * matrix2.M23 + matrix1.M23 * matrix2.M33;
			
			float m31 = matrix1.M31 * matrix2.M11 + matrix1.M32 * matrix2.M21 + matrix1.M33 * matrix2.M31;
			float m32 = matrix1.M31 * matrix2.M12 + matrix1.M32 * matrix2.M22 + matrix1.M33 * matrix2.M32;
			float m33 = matrix1.M31 * matrix2.M13 + matrix1.M32 * matrix2.M23 + matrix1.M33 * matrix2.M33;

			result = Zero;

			result.M11 = m11;
			result.M12 = m12;
			result.M13 = m13;
			result.M14 = 0.0f;
			
			result.M21 = m21;
			result.M22 = m22;
			result.M23 = m23;
			result.M24 = 0.0f;

			result.M31 = m31;
			result.M32 = m32;
			result.M33 = m33;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;
		}

		/// <summary>
		/// Multiplies a <see cref="Matrix"/> by the transpose of the upper-left 3x3 elements of another <see cref="Matrix"/>.
		/// </summary>
		/// <param name="matrix1">The first <see cref="Matrix"/> to multiply.</param>
		/// <param name="matrix2">The second <see cref="Matrix"/> to multiply.</param>
		/// <returns>The resulting matrix of the operation.</returns>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static Matrix MultiplyTranspose33(Matrix matrix1, Matrix matrix2)
		{
			Matrix result = Zero;

			// Row i of matrix1 is dotted with row j of matrix2, which gives matrix1 times the
			// transpose of matrix2. For an orthonormal matrix2 this undoes its rotation, with no
			// inversion needed.
			result.M11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M12 + matrix1.M13 * matrix2.M13;
			result.M12 = matrix1.M11 * matrix2.M21 + matrix1.M12 * matrix2.M22 + matrix1.M13 * matrix2.M23;
			result.M13 = matrix1.M11 * matrix2.M31 + matrix1.M12 * matrix2.M32 + matrix1.M13 * matrix2.M33;
			result.M14 = 0.0f;

			result.M21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M12 + matrix1.M23 * matrix2.M13;
			result.M22 = matrix1.M21 * matrix2.M21 + matrix1.M22 * matrix2.M22 + matrix1.M23 * matrix2.M23;
			result.M23 = matrix1.M21 * matrix2.M31 + matrix1.M22 * matrix2.M32 + matrix1.M23 * matrix2.M33;
			result.M24 = 0.0f;

			result.M31 = matrix1.M31 * matrix2.M11 + matrix1.M32 * matrix2.M12 + matrix1.M33 * matrix2.M13;
			result.M32 = matrix1.M31 * matrix2.M21 + matrix1.M32 * matrix2.M22 + matrix1.M33 * matrix2.M23;
			result.M33 = matrix1.M31 * matrix2.M31 + matrix1.M32 * matrix2.M32 + matrix1.M33 * matrix2.M33;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Multiplies a <see cref="Matrix"/> by the transpose of the upper-left 3x3 elements of another <see cref="Matrix"/>.
		/// </summary>
		/// <param name="matrix1">The first <see cref="Matrix"/> to multiply.</param>
		/// <param name="matrix2">The second <see cref="Matrix"/> to multiply.</param>
		/// <param name="result">When the method completes, contains the resulting matrix of the operation.</param>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static void MultiplyTranspose33(ref Matrix matrix1, ref Matrix matrix2, out Matrix result)
		{
			// result is written while the inputs are still being read, so it must not alias
			// matrix1 or matrix2. Passing the same variable corrupts later entries, unlike
			// Multiply33.
			result = Zero;

			result.M11 = matrix1.M11 * matrix2.M11 + matrix1.M12 * matrix2.M12 + matrix1.M13 * matrix2.M13;
			result.M12 = matrix1.M11 * matrix2.M21 + matrix1.M12 * matrix2.M22 + matrix1.M13 * matrix2.M23;
			result.M13 = matrix1.M11 * matrix2.M31 + matrix1.M12 * matrix2.M32 + matrix1.M13 * matrix2.M33;
			result.M14 = 0.0f;

			result.M21 = matrix1.M21 * matrix2.M11 + matrix1.M22 * matrix2.M12 + matrix1.M23 * matrix2.M13;
			result.M22 = matrix1.M21 * matrix2.M21 + matrix1.M22 * matrix2.M22 + matrix1.M23 * matrix2.M23;
			result.M23 = matrix1.M21 * matrix2.M31 + matrix1.M22 * matrix2.M32 + matrix1.M23 * matrix2.M33;
			result.M24 = 0.0f;

			result.M31 = matrix1.M31 * matrix2.M11 + matrix1.M32 * matrix2.M12 + matrix1.M33 * matrix2.M13;
			result.M32 = matrix1.M31 * matrix2.M21 + matrix1.M32 * matrix2.M22 + matrix1.M33 * matrix2.M23;
			result.M33 = matrix1.M31 * matrix2.M31 + matrix1.M32 * matrix2.M32 + matrix1.M33 * matrix2.M33;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;
		}

		/// <summary>
		/// Calculates (a) the inverse of the upper-left 3x3 elements of a <see cref="Matrix"/>, and (b) the determinant
		/// of the upper-left 3x3 elements in order to test for singularity.
		/// </summary>
		/// <param name="matrix">The <see cref="Matrix"/> to invert.</param>
		/// <returns>The inverted matrix.</returns>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static Matrix Invert33(Matrix matrix)
		{
			// These partial products are shared between the determinant and several cofactors. For
			// example, f = M31*M13 is reused in M22 and e = M21*M13 in M23.
			float a = matrix.M11 * matrix.M22;
			float b = matrix.M11 * matrix.M32;
			float c = matrix.M21 * matrix.M12;
			float d = matrix.M31 * matrix.M12;
			float e = matrix.M21 * matrix.M13;
			float f = matrix.M31 * matrix.M13;

			// This is cofactor expansion of the 3x3 determinant. A singular matrix only trips the
			// assertion in debug builds; in release builds invDet becomes infinity and the result
			// fills with Inf or NaN.
			float det = (a * matrix.M33 - b * matrix.M23 - c * matrix.M33 + d * matrix.M23 + e * matrix.M32 - f * matrix.M22);
			Debug.Assert(det != 0.0f);

			float invDet = (1.0f / det);
			Matrix result = Zero;

			// Each entry is a cofactor scaled by 1/det, placed in transposed position to form the
			// adjugate. For example, the diagonal matrix diag(2, 4, 8) gives det = 64 and M11 =
			// 32/64 = 0.5.
			result.M11 = (matrix.M22 * matrix.M33 - matrix.M32 * matrix.M23) * invDet;
			result.M12 = -(matrix.M12 * matrix.M33 - matrix.M32 * matrix.M13) * invDet;
			result.M13 = (matrix.M12 * matrix.M23 - matrix.M22 * matrix.M13) * invDet;
			result.M14 = 0.0f;

			result.M21 = -(matrix.M21 * matrix.M33 - matrix.M31 * matrix.M23) * invDet;
			result.M22 = (matrix.M11 * matrix.M33 - f) * invDet;
			result.M23 = -(matrix.M11 * matrix.M23 - e) * invDet;
			result.M24 = 0.0f;

			result.M31 = (matrix.M21 * matrix.M32 - matrix.M31 * matrix.M22) * invDet;
			result.M32 = -(b - d) * invDet;
			result.M33 = (a - c) * invDet;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Calculates (a) the inverse of the upper-left 3x3 elements of a <see cref="Matrix"/>, and (b) the determinant
		/// of the upper-left 3x3 elements in order to test for singularity.
		/// </summary>
		/// <param name="matrix">The <see cref="Matrix"/> to invert.</param>
		/// <param name="result">When the method completes, contains the inverted matrix.</param>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static void Invert33(ref Matrix matrix, out Matrix result)
		{
			// As in the by-value overload, the singular case is checked only by a debug assertion.
			float a = matrix.M11 * matrix.M22;
			float b = matrix.M11 * matrix.M32;
			float c = matrix.M21 * matrix.M12;
			float d = matrix.M31 * matrix.M12;
			float e = matrix.M21 * matrix.M13;
			float f = matrix.M31 * matrix.M13;

			float det = (a * matrix.M33 - b * matrix.M23 - c * matrix.M33 + d * matrix.M23 + e * matrix.M32 - f * matrix.M22);
			Debug.Assert(det != 0.0f);

			float invDet = (1.0f / det);

			// All cofactors read matrix after result has been reset, so passing the same variable
			// as matrix and result produces a wrong inverse.
			result = Zero;

			result.M11 = (matrix.M22 * matrix.M33 - matrix.M32 * matrix.M23) * invDet;
			result.M12 = -(matrix.M12 * matrix.M33 - matrix.M32 * matrix.M13) * invDet;
			result.M13 = (matrix.M12 * matrix.M23 - matrix.M22 * matrix.M13) * invDet;
			result.M14 = 0.0f;

			result.M21 = -(matrix.M21 * matrix.M33 - matrix.M31 * matrix.M23) * invDet;
			result.M22 = (matrix.M11 * matrix.M33 - f) * invDet;
			result.M23 = -(matrix.M11 * matrix.M23 - e) * invDet;
			result.M24 = 0.0f;

			result.M31 = (matrix.M21 * matrix.M32 - matrix.M31 * matrix.M22) * invDet;
			result.M32 = -(b - d) * invDet;
			result.M33 = (a - c) * invDet;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;
		}
		
		/// <summary>
		/// Transposes the upper-left 3x3 elements of the matrix.
		/// </summary>
		/// <param name="matrix">The <see cref="Matrix"/> to be transposed.</param>
		/// <returns>The transposed matrix.</returns>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static Matrix Transpose33(Matrix matrix)
		{
			Matrix result = Zero;

			result.M11 = matrix.M11;
			result.M12 = matrix.M21;
			result.M13 = matrix.M31;
			result.M14 = 0.0f;

			result.M21 = matrix.M12;
			result.M22 = matrix.M22;
			result.M23 = matrix.M32;
			result.M24 = 0.0f;

			result.M31 = matrix.M13;
			result.M32 = matrix.M23;
			result.M33 = matrix.M33;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Transposes the upper-left 3x3 elements of the matrix.
		/// </summary>
		/// <param name="matrix">The <see cref="Matrix"/> to be transposed.</param>
		/// <param name="result">When the method completes, contains the tranposed matrix.</param>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		public static void Transpose33(ref Matrix matrix, out Matrix result)
		{
			// The source entries are copied into locals first, so matrix and result may be the
			// same variable.
			float m11 = matrix.M11;
			float m12 = matrix.M12;
			float m13 = matrix.M13;

			float m21 = matrix.M21;
			float m22 = matrix.M22;
			float m23 = matrix.M23;

			float m31 = matrix.M31;
			float m32 = matrix.M32;
			float m33 = matrix.M33;

			result = Zero;

			result.M11 = m11;
			result.M12 = m21;
			result.M13 = m31;
			result.M14 = 0.0f;

			result.M21 = m12;
			result.M22 = m22;
			result.M23 = m32;
			result.M24 = 0.0f;

			result.M31 = m13;
			result.M32 = m23;
			result.M33 = m33;
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;
		}

		/// <summary>
		/// Multiplies the upper-left 3x3 elements of two matrices, while applying the tranpose of the second matrix
		/// to the result of that operation.
		/// </summary>
		/// <param name="matrix1">The first <see cref="Matrix"/> to multiply.</param>
		/// <param name="matrix2">The second <see cref="Matrix"/> to multiply.</param>
		/// <returns>The resulting matrix of the operation.</returns>
		/// <seealso cref="ConvertBasis33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		public static Matrix ConvertBasis33(Matrix matrix1, Matrix matrix2)
		{
			// The first stage forms matrix2ᵀ times matrix1ᵀ and stores it transposed in the m..a
			// locals. The second stage multiplies by matrix2, which gives matrix2ᵀ · matrix1 ·
			// matrix2, i.e. matrix1 expressed in matrix2's basis.
			float m11a = matrix2.M11 * matrix1.M11 + matrix2.M21 * matrix1.M12 + matrix2.M31 * matrix1.M13;
			float m12a = matrix2.M11 * matrix1.M21 + matrix2.M21 * matrix1.M22 + matrix2.M31 * matrix1.M23;
			float m13a = matrix2.M11 * matrix1.M31 + matrix2.M21 * matrix1.M32 + matrix2.M31 * matrix1.M33;

			float m21a = matrix2.M12 * matrix1.M11 + matrix2.M22 * matrix1.M12 + matrix2.M32 * matrix1.M13;
			float m22a = matrix2.M12 * matrix1.M21 + matrix2.M22 * matrix1.M22 + matrix2.M32 * matrix1.M23;
			float m23a = matrix2.M12 * matrix1.M31 + matrix2.M22 * matrix1.M32 + matrix2.M32 * matrix1.M33;

			float m31a = matrix2.M13 * matrix1.M11 + matrix2.M23 * matrix1.M12 + matrix2.M33 * matrix1.M13;
			float m32a = matrix2.M13 * matrix1.M21 + matrix2.M23 * matrix1.M22 + matrix2.M33 * matrix1.M23;
			float m33a = matrix2.M13 * matrix1.M31 + matrix2.M23 * matrix1.M32 + matrix2.M33 * matrix1.M33;

			Matrix result = Zero;

			// Results are filled column by column to match the transposed layout of the
			// intermediates. Setting all 16 entries makes the Zero initialisation redundant but
			// harmless.
			result.M11 = m11a * matrix2.M11 + m12a * matrix2.M21 + m13a * matrix2.M31;
			result.M21 = m11a * matrix2.M12 + m12a * matrix2.M22 + m13a * matrix2.M32;
			result.M31 = m11a * matrix2.M13 + m12a * matrix2.M23 + m13a * matrix2.M33;
			result.M41 = 0.0f;

			result.M12 = m21a * matrix2.M11 + m22a * matrix2.M21 + m23a * matrix2.M31;
			result.M22 = m21a * matrix2.M12 + m22a * matrix2.M22 + m23a * matrix2.M32;
			result.M32 = m21a * matrix2.M13 + m22a * matrix2.M23 + m23a * matrix2.M33;
			result.M42 = 0.0f;

			result.M13 = m31a * matrix2.M11 + m32a * matrix2.M21 + m33a * matrix2.M31;
			result.M23 = m31a * matrix2.M12 + m32a * matrix2.M22 + m33a * matrix2.M32;
			result.M33 = m31a * matrix2.M13 + m32a * matrix2.M23 + m33a * matrix2.M33;
			result.M43 = 0.0f;

			result.M14 = 0.0f;
			result.M24 = 0.0f;
			result.M34 = 0.0f;
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Multiplies the upper-left 3x3 elements of two matrices, while applying the tranpose of the second matrix
		/// to the result of that operation.
		/// </summary>
		/// <param name="matrix1">The first <see cref="Matrix"/> to multiply.</param>
		/// <param name="matrix2">The second <see cref="Matrix"/> to multiply.</param>
		/// <param name="result">When the method completes, contains the resulting matrix of the operation.</param>
		/// <seealso cref="ConvertBasis33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(Matrix,Matrix)"/>
		/// <seealso cref="Multiply33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(Matrix,Matrix)"/>
		/// <seealso cref="MultiplyTranspose33(ref Matrix,ref Matrix,out Matrix)"/>
		/// <seealso cref="Invert33(Matrix)"/>
		/// <seealso cref="Invert33(ref Matrix,out Matrix)"/>
		/// <seealso cref="Transpose33(Matrix)"/>
		/// <seealso cref="Transpose33(ref Matrix,out Matrix)"/>
		public static void ConvertBasis33(ref Matrix matrix1, ref Matrix matrix2, out Matrix result)
		{
			// The intermediate product lives in locals, but matrix2 is still read after result is
			// assigned, so result must not alias matrix2.
			float m11a = matrix2.M11 * matrix1.M11 + matrix2.M21 * matrix1.M12 + matrix2.M31 * matrix1.M13;
			float m12a = matrix2.M11 * matrix1.M21 + matrix2.M21 * matrix1.M22 + matrix2.M31 * matrix1.M23;
			float m13a = matrix2.M11 * matrix1.M31 + matrix2.M21 * matrix1.M32 + matrix2.M31 * matrix1.M33;

			float m21a = matrix2.M12 * matrix1.M11 + matrix2.M22 * matrix1.M12 + matrix2.M32 * matrix1.M13;
			float m22a = matrix2.M12 * matrix1.M21 + matrix2.M22 * matrix1.M22 + matrix2.M32 * matrix1.M23;
			float m23a = matrix2.M12 * matrix1.M31 + matrix2.M22 * matrix1.M32 + matrix2.M32 * matrix1.M33;

			float m31a = matrix2.M13 * matrix1.M11 + matrix2.M23 * matrix1.M12 + matrix2.M33 * matrix1.M13;
			float m32a = matrix2.M13 * matrix1.M21 + matrix2.M23 * matrix1.M22 + matrix2.M33 * matrix1.M23;
			float m33a = matrix2.M13 * matrix1.M31 + matrix2.M23 * matrix1.M32 + matrix2.M33 * matrix1.M33;

			result = Zero;

			result.M11 = m11a * matrix2.M11 + m12a * matrix2.M21 + m13a * matrix2.M31;
			result.M21 = m11a * matrix2.M12 + m12a * matrix2.M22 + m13a * matrix2.M32;
			result.M31 = m11a * matrix2.M13 + m12a * matrix2.M23 + m13a * matrix2.M33;
			result.M41 = 0.0f;

			result.M12 = m21a * matrix2.M11 + m22a * matrix2.M21 + m23a * matrix2.M31;
			result.M22 = m21a * matrix2.M12 + m22a * matrix2.M22 + m23a * matrix2.M32;
			result.M32 = m21a * matrix2.M13 + m22a * matrix2.M23 + m23a * matrix2.M33;
			result.M42 = 0.0f;

			result.M13 = m31a * matrix2.M11 + m32a * matrix2.M21 + m33a * matrix2.M31;
			result.M23 = m31a * matrix2.M12 + m32a * matrix2.M22 + m33a * matrix2.M32;
			result.M33 = m31a * matrix2.M13 + m32a * matrix2.M23 + m33a * matrix2.M33;
			result.M43 = 0.0f;

			result.M14 = 0.0f;
			result.M24 = 0.0f;
			result.M34 = 0.0f;
			result.M44 = 1.0f;
		}

		/// <summary>
		/// Translates the inertia matrix representing the specified matrix by an offset.
		/// </summary>
		/// <param name="matrix">An inertia <see cref="Matrix"/> to transfer.</param>
		/// <param name="offset">The offset to transfer inertia by.</param>
		/// <param name="mass">The mass of the body.</param>
		/// <seealso cref="TransferAxis(ref Matrix,Vector3,float,out Matrix)"/>
		public static Matrix TransferAxis(Matrix matrix, Vector3 offset, float mass)
		{
			// This is the parallel-axis theorem: the off-diagonal products of inertia drop by
			// m·dx·dy and so on. Only M12, M23 and M31 are read, so a symmetric input is assumed.
			float m12a = matrix.M12 - mass * offset.X * offset.Y;
			float m23a = matrix.M23 - mass * offset.Y * offset.Z;
			float m31a = matrix.M31 - mass * offset.Z * offset.X;
			
			Matrix result = Zero;

			// Each diagonal entry grows by mass times the squared distance perpendicular to that
			// axis. For example, mass 2 and offset (0, 3, 0) add 18 to M11 and M33 and nothing to
			// M22.
			result.M11 = matrix.M11 + mass * (offset.Y * offset.Y + offset.Z * offset.Z);
			result.M12 = m12a;
			result.M13 = m31a;
			result.M14 = 0.0f;
			
			result.M21 = m12a;
			result.M22 = matrix.M22 + mass * (offset.Z * offset.Z + offset.X * offset.X);
			result.M23 = m23a;
			result.M24 = 0.0f;
			
			result.M31 = m31a;
			result.M32 = m23a;
			result.M33 = matrix.M33 + mass * (offset.X * offset.X + offset.Y * offset.Y);
			result.M34 = 0.0f;
			
			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Translates the inertia matrix representing the specified matrix by an offset.
		/// </summary>
		/// <param name="matrix">An inertia <see cref="Matrix"/> to transfer.</param>
		/// <param name="offset">The offset to transfer inertia by.</param>
		/// <param name="mass">The mass of the body.</param>
		/// <param name="result">When the method completes, contains the translated inertia matrix.</param>
		/// <seealso cref="TransferAxis(Matrix,Vector3,float)"/>
		public static void TransferAxis(ref Matrix matrix, Vector3 offset, float mass, out Matrix result)
		{
			float m12a = matrix.M12 - mass * offset.X * offset.Y;
			float m23a = matrix.M23 - mass * offset.Y * offset.Z;
			float m31a = matrix.M31 - mass * offset.Z * offset.X;

			result = Zero;

			result.M11 = matrix.M11 + mass * (offset.Y * offset.Y + offset.Z * offset.Z);
			result.M12 = m12a;
			result.M13 = m31a;
			result.M14 = 0.0f;

			result.M21 = m12a;
			result.M22 = matrix.M22 + mass * (offset.Z * offset.Z + offset.X * offset.X);
			result.M23 = m23a;
			result.M24 = 0.0f;

			result.M31 = m31a;
			result.M32 = m23a;
			result.M33 = matrix.M33 + mass * (offset.X * offset.X + offset.Y * offset.Y);
			result.M34 = 0.0f;

			result.M41 = 0.0f;
			result.M42 = 0.0f;
			result.M43 = 0.0f;
			result.M44 = 1.0f;
		}

		/// <summary>
		/// Creates an inverted orientation matrix that is also translated by a position vector.
		/// </summary>
		/// <param name="position">The position vector by which the orientation matrix is to be translated.</param>
		/// <param name="orientation">The orientation <see cref="Matrix"/> to be inverted and translated.</param>
		/// <returns>The inverted matrix.</returns>
		/// <seealso cref="CreateView(ref Vector3,ref Matrix,out Matrix)"/>
		public static Matrix CreateView(Vector3 position, Matrix orientation)
		{
			// The view matrix is the inverse of a rigid transform. This uses the transpose as the
			// inverse rotation, which is valid only for an orthonormal orientation; a scaled
			// orientation gives a wrong view.
			Matrix result = Zero;
			
			result.M11 = orientation.M11;
			result.M12 = orientation.M21;
			result.M13 = orientation.M31;
			result.M14 = 0.0f;

			result.M21 = orientation.M12;
			result.M22 = orientation.M22;
			result.M23 = orientation.M32;
			result.M24 = 0.0f;

			result.M31 = orientation.M13;
			result.M32 = orientation.M23;
			result.M33 = orientation.M33;
			result.M34 = 0.0f;

			// The translation is the position rotated and negated so the camera origin maps to
			// zero. The products here pair orientation rows with position, which equals
			// transpose(orientation) times position only for a symmetric rotation.
			result.M41 = -(orientation.M11 * position.X + orientation.M12 * position.Y + orientation.M13 * position.Z);
			result.M42 = -(orientation.M21 * position.X + orientation.M22 * position.Y + orientation.M23 * position.Z);
			result.M43 = -(orientation.M31 * position.X + orientation.M32 * position.Y + orientation.M33 * position.Z);
			result.M44 = 1.0f;

			return result;
		}

		/// <summary>
		/// Creates an inverted orientation matrix that is also translated by a position vector.
		/// </summary>
		/// <param name="position">The position vector by which the orientation matrix is to be translated.</param>
		/// <param name="orientation">The orientation <see cref="Matrix"/> to be inverted and translated.</param>
		/// <param name="result">When the method completes, contains the inverted matrix.</param>
		/// <seealso cref="CreateView(Vector3,Matrix)"/>
		public static void CreateView(ref Vector3 position, ref Matrix orientation, out Matrix result)
		{
			result = Zero;
			
			result.M11 = orientation.M11;
			result.M12 = orientation.M21;
			result.M13 = orientation.M31;
			result.M14 = 0.0f;

			result.M21 = orientation.M12;
			result.M22 = orientation.M22;
			result.M23 = orientation.M32;
			result.M24 = 0.0f;

			result.M31 = orientation.M13;
			result.M32 = orientation.M23;
			result.M33 = orientation.M33;
			result.M34 = 0.0f;

			result.M41 = -(orientation.M11 * position.X + orientation.M12 * position.Y + orientation.M13 * position.Z);
			result.M42 = -(orientation.M21 * position.X + orientation.M22 * position.Y + orientation.M23 * position.Z);
			result.M43 = -(orientation.M31 * position.X + orientation.M32 * position.Y + orientation.M33 * position.Z);
			result.M44 = 1.0f;
		}

		/// <summary>
		/// Decomposes an orientation matrix into yaw, pitch and roll components.
		/// </summary>
		/// <param name="matrix">The orientation <see cref="Matrix"/> to decompose.</param>
		/// <param name="yaw">When the method completes, contains the yaw component of the orientation matrix.</param>
		/// <param name="pitch">When the method completes, contains the pitch component of the orientation matrix.</param>
		/// <param name="roll">When the method completes, contains the roll component of the orientation matrix.</param>
		public static void Decompose(this Matrix matrix, out float yaw, out float pitch, out float roll)
		{
			// At roll ±90° (where M12 = sin(roll) is near ±1), yaw and pitch are coupled in gimbal
			// lock. Pitch is fixed at 0 and all rotation is folded into yaw, taken from the
			// remaining entries.
			if (matrix.M12 > 0.998f)
			{
				yaw = (float)Math.Atan2(matrix.M31, matrix.M33);
				pitch = 0.0f;
				roll = MathHelper.PiOver2;
			}
			else if (matrix.M12 < -0.998f)
			{
				yaw = (float)Math.Atan2(matrix.M31, matrix.M33);
				pitch = 0.0f;
				roll = -MathHelper.PiOver2;
			}
			else
			{
				// Away from the poles, asin(M12) gives roll in [-π/2, π/2], and both other angles
				// come from atan2, so their range is (-π, π]. The 0.998 threshold also keeps Asin
				// away from out-of-range inputs caused by drift.
				yaw = (float)Math.Atan2(-matrix.M13, matrix.M11);
				pitch = (float)Math.Atan2(-matrix.M32, matrix.M22);
				roll = (float)Math.Asin(matrix.M12);
			}
		}
		
		/// <summary>
		/// Decomposes an orientation matrix into yaw, pitch and roll components.
		/// </summary>
		/// <param name="matrix">The orientation <see cref="Matrix"/> to decompose.</param>
		/// <param name="yaw">When the method completes, contains the yaw component of the orientation matrix.</param>
		/// <param name="pitch">When the method completes, contains the pitch component of the orientation matrix.</param>
		/// <param name="roll">When the method completes, contains the roll component of the orientation matrix.</param>
		public static void Decompose(ref Matrix matrix, out float yaw, out float pitch, out float roll)
		{
			// This behaves the same as the by-value overload; the ref form only avoids copying the
			// 64-byte struct.
			if (matrix.M12 > 0.998f)
			{
				yaw = (float)Math.Atan2(matrix.M31, matrix.M33);
				pitch = 0.0f;
				roll = MathHelper.PiOver2;
			}
			else if (matrix.M12 < -0.998f)
			{
				yaw = (float)Math.Atan2(matrix.M31, matrix.M33);
				pitch = 0.0f;
				roll = -MathHelper.PiOver2;
			}
			else
			{
				yaw = (float)Math.Atan2(-matrix.M13, matrix.M11);
				pitch = (float)Math.Atan2(-matrix.M32, matrix.M22);
				roll = (float)Math.Asin(matrix.M12);
			}
		}

		/// <summary>
		/// Orthonormalizes the specified matrix.
		/// </summary>
		/// <param name="matrix">The <see cref="Matrix"/> to orthonormalize.</param>
		/// <remarks>
		/// <para>
		/// Orthonormalization is the process of making all the vectors orthogonal (the dot product of the two vectors
		/// is <c>0.0f</c>) and normilize (the vector has a length/magnitude of <c>1.0f</c>).
		/// </para>
		/// </remarks>
		public static void Orthonormalize(ref Matrix matrix)
		{
			// This is Gram-Schmidt on the rows in the order X, Y, Z. The first row keeps its
			// direction, the second is made perpendicular to it, and the third to both. A zero or
			// parallel row gives a length of 0 and fills the matrix with NaN.
			float m11 = matrix.M11;
			float m12 = matrix.M12;
			float m13 = matrix.M13;

			float m21 = matrix.M21;
			float m22 = matrix.M22;
			float m23 = matrix.M23;

			float m31 = matrix.M31;
			float m32 = matrix.M32;
			float m33 = matrix.M33;

			float l1 = m11 * m11 + m12 * m12 + m13 * m13;
			float sl1 = 1.0f / (float)Math.Sqrt(l1);
			m11 *= sl1;
			m12 *= sl1;
			m13 *= sl1;

			float dotProduct = m11 * m21 + m12 * m22 + m13 * m23;
			m21 = m21 - dotProduct * m11;
			m22 = m22 - dotProduct * m12;
			m23 = m23 - dotProduct * m13;

			float l2 = m21 * m21 + m22 * m22 + m23 * m23;
			float sl2 = 1.0f / (float)Math.Sqrt(l2);
			m21 *= sl2;
			m22 *= sl2;
			m23 *= sl2;

			// Rows 1 and 2 are now unit length, and row 3 has its projection on each removed
			// before it is normalised.
			dotProduct = m11 * m31 + m12 * m32 + m13 * m33;
			float dotProduct2 = m21 * m31 + m22 * m32 + m23 * m33;

			m31 = m31 - dotProduct * m11 - dotProduct2 * m21;
			m32 = m32 - dotProduct * m12 - dotProduct2 * m22;
			m33 = m33 - dotProduct * m13 - dotProduct2 * m23;

			float l3 = m31 * m31 + m32 * m32 + m33 * m33;
			float sl3 = 1.0f / (float)Math.Sqrt(l3);

			m31 *= sl3;
			m32 *= sl3;
			m33 *= sl3;

			// Only the 3x3 part is written back; translation and the fourth column stay as they
			// were.
			matrix.M11 = m11;
			matrix.M12 = m12;
			matrix.M13 = m13;
			matrix.M21 = m21;
			matrix.M22 = m22;
			matrix.M23 = m23;
			matrix.M31 = m31;
			matrix.M32 = m32;
			matrix.M33 = m33;
		}
		#endregion
	}
}
