/*
 * Reads the IME panel state from an integer vconf key and raises ImeStateChanged with the freshly
 * read state whenever that key changes. Change notification is registered once, in the
 * constructor. IsImeVisible counts Show and WillShow as visible.
 */
namespace SystemUI
{
    public enum ImePanelState
    {
        Hide,
        WillHide,
        Show,
        WillShow,
        DidHide,
    }

    public class ImeMonitor
    {
        public ImeMonitor()
        {
            InitializeVconf();
        }

        public event EventHandler<ImePanelState> ImeStateChanged;

        private const string IME_STATE_KEY_NAME = "memory/isf/input_panel_state";

        private void InitializeVconf()
        {
            VConfUtil.NotifyKeyChanged(IME_STATE_KEY_NAME, (nint _, nint _) =>
            {
                ImeStateChanged?.Invoke(this, ImeState);
            }, nint.Zero);
        }

        public bool IsImeVisible
        {
            get
            {
                ImePanelState state = ImeState;

                return state == ImePanelState.Show || state == ImePanelState.WillShow;
            }
        }

        public ImePanelState ImeState
        {
            get
            {
                // The read's result code is ignored, and the raw integer is cast, so values
                // outside the listed members pass through unchanged.
                int state = 0;

                VConfUtil.GetInt(IME_STATE_KEY_NAME, out state);

                return (ImePanelState)state;
            }
        }
    }
}
