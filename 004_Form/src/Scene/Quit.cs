/*
 * Turns an exit event from the converter into an application quit on the next frame. OnExit is
 * registered in Awake and released in OnDestroy, and it only sets the _quit flag under the
 * _async_quit lock. Update checks that flag under the same lock each frame. When the flag is set,
 * it turns off runInBackground, calls Application.Quit and then clears the flag. Errors in each
 * step are caught and logged with the step name.
 */
using Converter.Event;
using System;
using UnityEngine;

namespace Scene {

  /// <summary>
  /// 終了
  /// </summary>
  internal class Quit : MonoBehaviour {

    #region Member

    // 非同期
    private readonly object _async_quit = new object();

    // 終了
    private bool _quit;

    #endregion

    #region Function

    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake() {

      // 自身のメソッド名
      var self = name + ".Quit.Awake()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        postscript = "Converter.Manager.RegisterExitHandler(OnExit)";

        converter.RegisterExitHandler(OnExit);

        // ログ出力
        output.Output(Transfer.Logging.Level.Information, self + "," + postscript);
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    /// <summary>
    /// 破棄
    /// </summary>
    private void OnDestroy() {

      // 自身のメソッド名
      var self = name + ".Quit.OnDestroy()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        postscript = "Converter.Manager.ReleaseExitHandler(OnExit)";

        // Releasing in OnDestroy keeps exit events from reaching a destroyed component; the method
        // group compares equal to the one registered in Awake.
        converter.ReleaseExitHandler(OnExit);

        // ログ出力
        output.Output(Transfer.Logging.Level.Information, self + "," + postscript);
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update() {

      // 自身のメソッド名
      var self = name + ".Quit.Update()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        // Reading and clearing _quit happen inside one lock, so an OnExit that arrives during this
        // block waits. Its request is then seen on the next frame rather than cleared unseen.
        lock (_async_quit) {

          // 終了
          if (_quit) {

            postscript = "Application.runInBackground:false";

            // 実行設定
            Application.runInBackground = false;

            // A request is acted on once: _quit is reset after the check, so one OnExit leads to
            // one Quit call unless another event arrives.
            postscript = "Application.Quit()";

            // 終了
            Application.Quit();

            // ログ出力
            output.Output(Transfer.Logging.Level.Information, self + "," + postscript);

          } // if

          // 終了初期化
          _quit = false;

        }
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    /// <summary>
    /// イベントハンドラ
    /// </summary>
    private void OnExit(object sender, ExitArgs args) {

      // 自身のメソッド名
      var self = name + ".OnExit()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      try {

        lock (_async_quit) {

          // Repeated exit events before the next Update only set the flag again, and they still
          // lead to a single Quit call.
          postscript = "quit:true";

          // 終了
          _quit = true;

          // ログ出力
          output.Output(Transfer.Logging.Level.Information, self + "," + postscript);

        }
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    #endregion
  }
}
