// Stand-in for the SPStudios extensions library: the array of a sequence, as Grid calls it.
using System.Collections.Generic;

namespace SPStudios.Extensions
{
	public static class IEnumerableExtensions
	{
		public static T[] ToArray<T>(IEnumerable<T> source) { return new List<T>(source).ToArray(); }
	}
}
