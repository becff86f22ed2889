/*
 * Splits a sequence lazily into consecutive lists of at most size items.
 */
#nullable disable

namespace JaldeVio.Modules.SocialMedia.Extensions;

public static class EnumerableExtensions
{
    public static IEnumerable<IList<T>> Chunks<T>(this IEnumerable<T> source, int size)
    {
        if (source == null)
            yield break;

        if (size < 1)
            yield break;

        var output = new List<T>(size);

        foreach (var item in source)
        {
            output.Add(item);

            if (output.Count >= size)
            {
                // The same list instance is yielded and then cleared. Copy each chunk before the
                // next iteration if you need to keep it.
                yield return output;
                output.Clear();
            }
        }

        if (output.Count > 0)
            yield return output;
    }
}
