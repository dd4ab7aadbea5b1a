/*
 * Places the application's own window, and shows or hides it, from the display settings at startup
 * and on each display event the converter raises. Awake registers OnDisplay with Converter.Manager
 * and runs Adjustment once, and OnDestroy releases the handler. Adjustment reads the Display
 * section of the Setting.Manager configuration and walks the top-level windows through user32
 * EnumWindows. It then calls SetWindowPos on the first window owned by the current process.
 * Failures in Awake, OnDisplay and OnDestroy are caught and logged with the step that was running.
 */
using Converter.Event;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using UnityEngine;

namespace Scene {

  /// <summary>
  /// モニター設定
  /// </summary>
  internal class Monitor : MonoBehaviour {

    #region Function

    /// <summary>
    /// 起動
    /// </summary>
    private void Awake() {

      // 自身のメソッド名
      var self = name + ".Monitor.Awake()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        postscript = "Converter.Manager.RegisterDisplayHandler(OnDisplay)";

        // OnDisplay is registered first, so a later display event re-applies the settings; the
        // Adjustment call below covers the state at startup.
        converter.RegisterDisplayHandler(OnDisplay);

        // ログ出力
        output.Output(Transfer.Logging.Level.Information, self + "," + postscript);

        // Adjustment has no try of its own, so anything it throws lands in this catch and is
        // logged as Adjustment() plus the message.
        postscript = "Adjustment()";

        // モニター調整
        Adjustment();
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
      var self = name + ".Monitor.OnDestroy()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 変換
      var converter = Singleton.Template<Converter.Manager>.Instance;

      try {

        postscript = "Converter.Manager.ReleaseDisplayHandler(OnDisplay)";

        // Releasing the same method group removes the handler added in Awake, since delegates for
        // the same instance and method compare equal.
        converter.ReleaseDisplayHandler(OnDisplay);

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
    /// モニター
    /// </summary>
    /// <param name="sender">送信元</param>
    /// <param name="args">ディスプレイイベント引数</param>
    private void OnDisplay(object sender, DisplayArgs args) {

      // 自身のメソッド名
      var self = name + ".Monitor.OnDisplay()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      try {

        // The event's sender and args are not read; each event re-reads the current configuration
        // and applies all of it.
        postscript = "Adjustment()";

        // モニター調整
        Adjustment();
      }
      catch (Exception err) {

        postscript += "," + err.Message;

        // ログ出力
        output.Output(Transfer.Logging.Level.Error, self + "," + postscript);
      }
    }

    /// <summary>
    /// 調整
    /// </summary>
    private void Adjustment() {

      // 自身のメソッド名
      var self = name + ".Monitor.Adjustment()";

      // ポストスクリプト
      var postscript = "";

      // 出力
      var output = Singleton.Template<Transfer.Manager>.Instance;

      // 設定
      var setting = Singleton.Template<Setting.Manager>.Instance;

      // システム設定
      var sysconfig = setting.GetConfiguration();

      // ディスプレイ設定
      var display = sysconfig.Display.Clone();

      // ポストスクリプト
      postscript = "SetWindowPos";
      // The requested values go into the log line before any window is touched, so the log shows
      // them even when no window matches.
      postscript += ",Show:" + display.Show.ToString();
      postscript += ",X:" + display.X.ToString();
      postscript += ",Y:" + display.Y.ToString();
      postscript += ",Width:" + display.Width.ToString();
      postscript += ",Height:" + display.Height.ToString();

      // 現在プロセス
      var process = System.Diagnostics.Process.GetCurrentProcess();

      // ポストスクリプト
      postscript += ",ProcessId:" + process.Id.ToString();

      // 指定プロセス
      NativeMethods.EnumWindows((handle, param) => {

        // プロセス識別子
        NativeMethods.GetWindowThreadProcessId(handle, out var processid);

        // EnumWindows runs this callback synchronously for each top-level window, and the
        // comparison keeps only windows whose owning process is this one.
        if (processid == process.Id) {

          // フラグ
          var flag = 0;

          // The flag is picked from display.Show and passed as the last SetWindowPos argument,
          // next to the position and size from the settings.
          if (display.Show) {
            flag = 0x0040;
          }
          else {
            flag = 0x0080;
          } // if

          // ポストスクリプト
          postscript += ",Handle:" + handle.ToString();

          // 拡張ウィンドウ制御
          NativeMethods.SetWindowPos(handle, 0, display.X, display.Y, display.Width, display.Height, flag);

          // Returning false stops the enumeration, so only the first matching window is moved;
          // returning true below moves on to the next window.
          return false;
        } // if

        return true;

      }, System.IntPtr.Zero);

      // ログ出力
      output.Output(Transfer.Logging.Level.Information, self + "," + postscript);
    }

    #endregion

    #region Class

    /// <summary>
    /// ネイティブメソッド
    /// </summary>
    private class NativeMethods {

      /// <summary>
      /// コール関数
      /// </summary>
      /// <param name="hWnd">ハンドル</param>
      /// <param name="lParam">パラメータ</param>
      public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

      /// <summary>
      /// ウィンドウズ列挙
      /// </summary>
      [DllImport("user32.dll")]
      public static extern bool EnumWindows(EnumWindowsProc enumProc, IntPtr lParam);

      /// <summary>
      /// ウィンドウズ検索（拡張版）
      /// </summary>
      /// <returns>ウィンドウズハンドル</returns>
      [DllImport("user32.dll")]
      public static extern IntPtr FindWindowEx(IntPtr parentWindow, IntPtr previousChildWindow, string windowClass, string windowTitle);

      /// <summary>
      /// ウィンドウプロセス情報取得
      /// </summary>
      /// <returns>スレッド識別子</returns>
      [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
      public static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);

      /// <summary>
      /// ウィンドウ位置設定
      /// </summary>
      /// <returns>処理ステータス</returns>
      [DllImport("user32.dll")]
      public static extern bool SetWindowPos(IntPtr hwnd, int hWndInsertAfter, int x, int Y, int cx, int cy, int wFlags);

      /// <summary>
      /// ウィンドウハンドル一覧
      /// </summary>
      /// <param name="origin">プロセス識別子</param>
      /// <returns>ウィンドウハンドル一覧</returns>
      public static IntPtr[] GetWindowHandles(int origin) {

        // 一覧
        var list = new System.Collections.Generic.List<IntPtr>();

        // ハンドル
        var handle = IntPtr.Zero;

        // 全て
        do {

          // ウィンドウ
          handle = FindWindowEx(IntPtr.Zero, handle, null, null);

          // ウィンドウプロセス情報取得
          GetWindowThreadProcessId(handle, out var process);

          // プロセス一致
          if (origin == process) {
            // Matching handles are collected while FindWindowEx steps through top-level windows,
            // each call starting after the previous handle; the do-while ends once it returns
            // zero.
            list.Add(handle);
          } // if

        } while (handle != IntPtr.Zero);

        // 一覧
        return list.ToArray();
      }
    }
    #endregion
  }
}
