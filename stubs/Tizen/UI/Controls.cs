// Stand-in for the text and image views of the platform's UI toolkit (Tizen.UI). The printed tree shows a label's
// text and an image's file name.
using System.IO;

namespace Tizen.UI
{
    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public float FontSize { get; set; }

        internal override string Caption => Text;
    }

    public class ImageView : View
    {
        public string ResourceUrl { get; set; }

        internal override string Caption => Path.GetFileName(ResourceUrl);
    }
}
