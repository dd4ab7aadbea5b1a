/*
 * Chooses the screen that the projection output appears on and remembers that choice. Init picks a
 * starting screen, MoveNext steps through the attached screens in turn, and Save writes the last
 * chosen bounds into the Configuration given to the constructor. Each pick is passed to
 * IProjectionMapping.MoveDisplay and recorded in _lastDisplay, which links these calls.
 */
using FOCUSLE.Util;
using FOCUSLE.Integration;
using Projection.WrapperDirect.Setting;
using System.Windows.Forms;

namespace CalibrationLE.Presenters.Pages
{
    public class DisplaySelectionLogic
    {
        private readonly IProjectionMapping _projectionMapping;
        private readonly Configuration _config;
        private readonly ILogger _logger;
        /// <summary>
        /// Holds the last bounds sent to MoveDisplay. GetNextDisplay uses it to find where to
        /// continue, and Save stores it.
        /// </summary>
        private Projection.WrapperDirect.Parameter.Display _lastDisplay;
        public DisplaySelectionLogic(Configuration config, ILogger logger, IProjectionMapping projectionMapping)
        {
            _projectionMapping = projectionMapping;
            _logger = logger;
            _config = config;
        }

        /// <summary>
        /// Picks a screen and returns true once MoveDisplay has been called. With a single screen
        /// it uses that screen, even if it is the wizard's own. Otherwise it restores
        /// config.Display when a screen has exactly the same X, Y, width and height. Failing that,
        /// it takes the first screen whose DeviceName differs from myDisplayName, and it returns
        /// false only when there is no such screen.
        /// </summary>
        public bool Init(string myDisplayName)
        {
            // The equipment settings are applied before the screen is chosen, whichever branch
            // follows.
            _projectionMapping.Equipment(_config.Equipment);

            Screen[] screens = Screen.AllScreens;
            if (screens.Length == 1)
            {
                // をつなげるのが１つのとき
                Screen screen = screens[0];
                _lastDisplay = new Projection.WrapperDirect.Parameter.Display
                {
                    Show = true,
                    X = screen.Bounds.X,
                    Y = screen.Bounds.Y,
                    Width = screen.Bounds.Width,
                    Height = screen.Bounds.Height
                };
                _projectionMapping.MoveDisplay(_lastDisplay);
                _logger.Info(string.Format("DisplaySelectionLogic.Init,Move to ({0}, {1},{2},{3}) that is only one.",
                    _lastDisplay.X, _lastDisplay.Y, _lastDisplay.Width, _lastDisplay.Height));
                return (true);
            }
            if (_config.Display != null)
            {
                // _lastDisplay keeps the saved bounds even when no screen matches, unless the
                // fallback below replaces it.
                _lastDisplay = _config.Display;
                foreach (Screen screen in screens)
                {
                    if (screen.Bounds.X == _lastDisplay.X)
                    {
                        if (screen.Bounds.Y == _lastDisplay.Y)
                        {
                            if (screen.Bounds.Width == _lastDisplay.Width)
                            {
                                if (screen.Bounds.Height == _lastDisplay.Height)
                                {
                                    _projectionMapping.MoveDisplay(_lastDisplay);
                                    _logger.Info(string.Format("DisplaySelectionLogic.Init,Move to last location ({0}, {1},{2},{3})",
                                        _lastDisplay.X, _lastDisplay.Y, _lastDisplay.Width, _lastDisplay.Height));
                                    return (true);
                                }
                            }
                        }
                    }
                }
            }
            // 見つからなかったので、最初の自分以外
            foreach (Screen screen in screens)
            {
                if (screen.DeviceName != myDisplayName)
                {
                    _lastDisplay = new Projection.WrapperDirect.Parameter.Display
                    {
                        Show = true,
                        X = screen.Bounds.X,
                        Y = screen.Bounds.Y,
                        Width = screen.Bounds.Width,
                        Height = screen.Bounds.Height
                    };
                    _projectionMapping.MoveDisplay(_lastDisplay);
                    _logger.Info(string.Format("DisplaySelectionLogic.Init,Move to ({0}, {1},{2},{3}) that is NOT same as me.",
                        _lastDisplay.X, _lastDisplay.Y, _lastDisplay.Width, _lastDisplay.Height));
                    return (true);
                }
            }
            return (false);
        }
        /// <summary>
        /// Finds the first screen whose X and Y match _lastDisplay and returns the screen after it,
        /// wrapping to the first. With three screens, a match at index 1 returns screen 2 and a
        /// match at index 2 wraps to 0. No match leaves i at 3, which also gives 0, and a null
        /// _lastDisplay stops at index 0 and gives screen 1.
        /// </summary>
        private Screen GetNextDisplay(string myDisplayName)
        {
            Screen[] screens = Screen.AllScreens;
            _logger.Debug(string.Format("ProjectorDisplaySelectionPresenter.GetNextDisplay,Display Count={0}", screens.Length));
            if (screens.Length == 1)
            {
                _logger.Error("DisplaySelectionLogic.GetNextDisplay,No other display");
                return (screens[0]); // 1つなら変わりようがない
            }
            int i;

            i = 0;
            for (; i < screens.Length; i++)
            {
                _logger.Debug(string.Format("ProjectorDisplaySelectionPresenter.GetNextDisplay,{0},{1},X:{2},Y:{3},Widht:{4},Height:{5}",
                    i, screens[i].DeviceName, screens[i].Bounds.X, screens[i].Bounds.Y, screens[i].Bounds.Width, screens[i].Bounds.Height));

                // With no previous display, the first screen counts as the current one.
                if (_lastDisplay != null)
                {
                    if (screens[i].Bounds.X != _lastDisplay.X)
                    {
                        continue;
                    }
                    if (screens[i].Bounds.Y != _lastDisplay.Y)
                    {
                        continue;
                    }
                }
                _logger.Debug(string.Format("ProjectorDisplaySelectionPresenter.GetNextDisplay,{0} is the last one", i));
                break;
            }
            // End of screens or next
            if (i >= (screens.Length - 1))
            {
                i = 0; // last is next of last
            }
            else
            {
                i++;
            }
            _logger.Debug(string.Format("ProjectorDisplaySelectionPresenter.GetNextDisplay,{0} is the next one", i));
            return (screens[i]);
        }

        /// <summary>
        /// Moves the projection and records the new screen as _lastDisplay, so repeated calls cycle
        /// through all screens.
        /// </summary>
        public bool MoveNext(string myDisplayName)
        {
            Screen screen = GetNextDisplay(myDisplayName);
            if (screen == null)
            {
                _lastDisplay = null;
                return (false);
            }
            Projection.WrapperDirect.Parameter.Display newdisp = new Projection.WrapperDirect.Parameter.Display
            {
                Show = true,
                X = screen.Bounds.X,
                Y = screen.Bounds.Y,
                Width = screen.Bounds.Width,
                Height = screen.Bounds.Height,
            };
            _projectionMapping.MoveDisplay(newdisp);
            _lastDisplay = newdisp;

            _logger.Info(string.Format("DisplaySelectionLogic.MoveNext,Move to({0}, {1},Widht:{2},Height:{3})",
                _lastDisplay.X, _lastDisplay.Y, _lastDisplay.Width, _lastDisplay.Height));
            return (true);
        }
        /// <summary>
        /// This updates only the Configuration object that was handed to the constructor.
        /// </summary>
        public void Save()
        {
            _config.Display = _lastDisplay;
            _logger.Info(string.Format("ProjectorDisplaySelectionPresenter.SaveDispInformation(X:{0}, Y:{1},Widht:{2},Height:{3})",
                        _lastDisplay.X, _lastDisplay.Y, _lastDisplay.Width, _lastDisplay.Height));
        }
    }
}
