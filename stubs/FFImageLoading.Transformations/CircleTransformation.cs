// Stand-in for FFImageLoading.Transformations (not served here): names the transformation that a
// CachedImage asks for; no pixels are changed, as nothing is drawn here.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}
