namespace AppSelectorGadget.Models
{
    /// <summary>
    /// Layout dimensions for the selector panel and grid
    /// </summary>
    public class LayoutConfig
    {
        // Panel width
        public int PanelWidth { get; set; }

        // Grid item dimensions
        public int ItemWidth { get; set; }
        /// <summary>
        /// All dimensions default to zero until assigned; nothing here checks ranges or units.
        /// </summary>
        public int ItemHeight { get; set; }
        public int ItemIconWidth { get; set; }
        public int ItemIconHeight { get; set; }
        public int ItemPaddingHeight { get; set; }

        // Index height
        public int IndexHeight { get; set; }

        // Items per row
        public int ItemsPerRow { get; set; }

        // Screen dimensions
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
    }
}
