/*
 * Turns a press-and-hold into repeated steps on a NumericValueModel. A start call picks Increment
 * or Decrement and applies it once right away. A Windows Forms timer then repeats it, faster the
 * longer the hold lasts, until Stop. The timer ticks on the UI thread, so the model's events are
 * raised there too.
 */
using FOCUSLE.Model;
using FOCUSLE.Util;

using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace FOCUSLE.Presenter
{
    public class NumericBehaviorPresenter : IDisposable
    {
        private readonly NumericValueModel _model;
        private readonly Timer _changeTimer;
        private readonly Stopwatch _stopwatch;
        private Action _currentAction;
        private readonly ILogger _logger;

        public NumericBehaviorPresenter(NumericValueModel model, ILogger logger)
        {
            _model = model;
            _changeTimer = new Timer();
            _changeTimer.Tick += OnTimerTick;
            _stopwatch = new Stopwatch();
            _logger = logger;
        }

        public void StartIncrementing()
        {
            _currentAction = _model.Increment;
            StartChanging();
            _logger.Debug("NumericBehaviorPresenter.StartIncrementing()");
        }

        public void StartDecrementing()
        {
            _currentAction = _model.Decrement;
            StartChanging();
            _logger.Debug("NumericBehaviorPresenter.StartDecrementing()");
        }

        public void Stop()
        {
            _changeTimer.Stop();
            _stopwatch.Stop();
            _logger.Debug("NumericBehaviorPresenter.Stop()");
        }

        // 押下直後に1回変更し、以降はタイマーで繰り返す
        private void StartChanging()
        {
            _currentAction?.Invoke();
            _stopwatch.Restart();
            // Every start resets the interval to 250 ms, so a speed-up from an earlier hold does
            // not carry over.
            _changeTimer.Interval = 250;
            _changeTimer.Start();
            _logger.Debug(string.Format("NumericBehaviorPresenter.StartChanging(interval={0} {1})",
                _changeTimer.Interval, _changeTimer.Enabled));
        }

        // 押し続けた時間に応じて変更間隔を短くする
        private void OnTimerTick(object sender, EventArgs e)
        {
            long elapsed_ms = _stopwatch.ElapsedMilliseconds;
            // Steps come about every 250 ms for the first 2 seconds, every 100 ms up to 4 seconds
            // and every 25 ms after that. A new interval applies from the next tick, and the check
            // runs before this tick's step.
            if (elapsed_ms > 4000)
            {
                _changeTimer.Interval = 25;
            }
            else if (elapsed_ms > 2000)
            {
                _changeTimer.Interval = 100;
            }
            _logger.Debug("NumericBehaviorPresenter.OnTimerTick()");
            _currentAction?.Invoke();
        }

        public void Dispose()
        {
            _changeTimer?.Dispose();
        }
    }
}
