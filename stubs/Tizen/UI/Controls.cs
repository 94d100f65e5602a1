// Stand-in for the text, image and scroll views of the platform's UI toolkit (Tizen.UI). The printed tree shows a
// label's text and an image's file name.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Tizen.UI
{
    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public float FontSize { get; set; }

        internal override string Caption => Text;
    }

    public class TextView : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public float FontSize { get; set; }
        public bool IsMultiline { get; set; }
        public TextAlignment HorizontalAlignment { get; set; }
        public TextAlignment VerticalAlignment { get; set; }

        public void SetPadding(Thickness padding) => Padding = padding;

        internal override string Caption => Text;
    }

    public class ScrollView : View
    {
        public View Content
        {
            get => content;
            set
            {
                content = value;
                if (value != null)
                    value.Parent = this;
            }
        }
        View content;

        public ScrollDirection ScrollDirection { get; set; }

        internal override IEnumerable<View> Shown => content == null ? Enumerable.Empty<View>() : new[] { content };
    }

    public class ImageView : View
    {
        public string ResourceUrl { get; set; }
        /// <summary>
        /// The flag is only stored, because no image is loaded in this stub; in the toolkit it
        /// makes the load block.
        /// </summary>
        public bool SynchronousLoading { get; set; }

        internal override string Caption => Path.GetFileName(ResourceUrl);
    }
}
