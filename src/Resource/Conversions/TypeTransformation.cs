/*
 * Contract for converting objects between the From and To types, with an inverse allowed when
 * CanInvertTransform is true.
 */
using System;
using System.Linq.Expressions;

namespace LanviVex.Resource.Conversions
{
	public interface TypeTransformation
	{
		Type From {get;}
		Type To {get;}

		object Transform(object obj);

		bool CanInvertTransform { get; }
		object InvertTransform(object obj);

	}
}
