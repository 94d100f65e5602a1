/*
 * One share target: a vertical stack holding a button above a text label, sized to ItemSize. The
 * public button and label are left unbound here; SharePanelView.UpdateOptions binds them to an
 * ItemModel after construction.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using SharePanel.Common;

namespace SharePanel.Views
{
    class ItemView : View
    {
        public Button button;
        public TextLabel label;

        public ItemView()
        {
            Size = AppConstants.ItemSize;
            Layout = new LinearLayout
            {
                LinearOrientation = LinearLayout.Orientation.Vertical,
                HorizontalAlignment = HorizontalAlignment.Center,
                CellPadding = new Size2D(0, 30)
            };
            // Add order sets the stack order, so the button sits above the label.
            AddButton();
            AddLabel();
        }

        public void AddButton()
        {
            button = new Button()
            {
                Size = AppConstants.ItemSize,
                BackgroundColor = Color.White
            };
            Add(button);
        }

        public void AddLabel()
        {
            // Point size scales inversely with panel height: 2428.8 / 368 = 6.6 at height 1080.
            label = new TextLabel
            {
                PointSize = (2428.8f / AppConstants.SharePanelHeight)
            };
            Logger.Debug("Pointsize of addlabel is " + label.PointSize.ToString());
            Add(label);
        }
    }
}
