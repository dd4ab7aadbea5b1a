/*
 * Turns raw received byte chunks into typed updates on a background worker. Enqueue queues each
 * chunk, and Action moves between a waiting and an updating state. ActionUpdate splits the bytes
 * into frames ended by 0x03, reads a UTF-8 name between 0x01 and 0x02, and passes the rest of the
 * frame to a handler chosen by that name. Most handlers deserialize a JSON package, store it in
 * the shared setting, result or status managers, save settings to file where they change them, and
 * post subscriber callbacks through the SynchronizationContext held in Context rather than calling
 * them on the worker thread. Parsing and handler errors are logged through the transfer manager
 * and reported through the status manager rather than rethrown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;
using System;
using System.Linq;

namespace Converter
{
    /// <summary>
    /// Running, RequestStop and _request, used below, come from the Process.Worker base class;
    /// everything else this worker needs is set up by the field initializers in this class.
    /// </summary>
    public class Worker : Process.Worker
    {
        /// <summary>
        /// Passes the fixed string "Converter::" to the base constructor and does nothing else.
        /// </summary>
        public Worker() : base("Converter::") { }
        /// <summary>
        /// Only forwards to the base class; the queued chunks, the partial frame in _memory and the
        /// attached subscribers are not cleared here.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        // スレッドの処理
        #region スレッドの処理
        // スレッド間データの排他制御用
        private readonly object _asyncContext = new Object();
        /// <summary>
        /// The context that every handler posts its subscriber callbacks to. While it is null,
        /// handlers still update and save settings and results but skip all callbacks. Handlers
        /// read _context under this same _asyncContext lock, so a set here waits until any null
        /// check and Post in progress has finished.
        /// </summary>
        public SynchronizationContext Context
        {
            get { lock (_asyncContext) { return _context; } }
            set { lock (_asyncContext) { _context = value; } }
        }
        private SynchronizationContext _context;
        #endregion

        /// <summary>
        /// Runs one step of a two-state machine and returns the wait value. In Wait, a non-empty
        /// queue marks the worker running, switches to Update and returns 0; an empty queue marks
        /// it idle and returns 60000. In Update, ActionUpdate drains the queue, the state goes back
        /// to Wait and 0 is returned, so the following step is a fresh queue check that picks up
        /// anything queued meanwhile.
        /// </summary>
        protected override int Action()
        {
            // The base result survives only if Operation matches neither case below; each case,
            // and the catch block, sets its own value.
            var waitTime = base.Action();
    
            var title = "Converter.Action()";
            // postscript is overwritten before each step, so when an exception reaches the catch
            // block the error log names the step that was running.
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;

            try
            {
                switch (Operation)
                {
                    case OperationType.Wait:
                        postscript = "IsBuffers";
                        // IsBuffers holds the buffer lock only for the count check; a chunk queued
                        // right after it reports false is found on a later Wait step.
                        if (IsBuffers)
                        {
                            // Running reflects the result of the last queue check; in this class
                            // it is changed only in the Wait state.
                            Running = true;
                            Operation = OperationType.Update; // 要求を解除
                            waitTime = 0;
                        }
                        else
                        {
                            Running = false;
                            // With nothing queued, the worker is marked not running and 60000 is
                            // returned as the wait value instead of 0.
                            waitTime = 60000;
                        }
                        break;

                    case OperationType.Update:
                        postscript = "ActionUpdate()";
                        // Returns only once the queue is empty, including chunks queued by Enqueue
                        // while earlier ones were being parsed.
                        ActionUpdate(); // 受信データの整理
                        Operation = OperationType.Wait;
                        waitTime = 0;
                        break;
                }
            }
            catch (Exception exception)
            {
                // The exception message is appended to the step name, so a failure inside the
                // parser is logged as "Converter.Action(),ActionUpdate(),<message>".
                postscript += "," + exception.Message;
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);

                // この段階でエラーが発生しても回復し難い
                // システムを初期に戻す
                var managerStatus = Singleton.Template<Status.Manager>.Instance;
                var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
                // Reports the failure as a communication error with the localized ErrorConverter
                // text in yellow, which keeps it apart from the magenta receive errors the
                // individual handlers report.
                managerStatus.Update(Status.EnumCategory.CommunicationError, managerLocalization.Acquisition("ErrorConverter"), UnityEngine.Color.yellow);
                // Both states fall back to Wait, so after a failure the next step checks the queue
                // again instead of repeating the Update that threw.
                switch (Operation)
                {
                    case OperationType.Wait:
                    case OperationType.Update:
                        Operation = OperationType.Wait;
                        break;
                }
                // Returns 0 after an error, the same as after a successful Update.
                waitTime = 0;
            }

            return waitTime;
        }

        // 受信データ用のバッファ
        #region 受信データ用のバッファ
        // スレッド間データの排他制御用
        private readonly object _asyncBuffers = new Object();
        // バッファキュー
        private Queue<Byte[]> _buffers = new Queue<Byte[]>();
        // 受信バッファ判定
        private bool IsBuffers
        {
            // True when at least one received chunk is waiting. The count is read under
            // _asyncBuffers, the same lock Enqueue and ActionUpdate use for the queue, so the
            // check never sees the queue in the middle of a change.
            get
            {
                var result = false;

                lock (_asyncBuffers)
                {
                    if (0 < _buffers.Count)
                    { result = true; }
                }

                return result;
            }
        }

        // バッファ集約
        private readonly object _asyncMemory = new Object();
        /// <summary>
        /// Holds the bytes of a frame that has started but whose 0x03 terminator has not arrived
        /// yet, carried from one chunk to the next. Each completed frame is copied out with ToArray
        /// and the stream is replaced with a new empty one, so at most one unfinished frame is held
        /// at a time.
        /// </summary>
        private MemoryStream _memory = new MemoryStream();
        #endregion

        // 影響が有る受信データを抽出して影響度に応じた動作
        #region 影響が有る受信データを抽出して影響度に応じた動作
        // 影響が有る受信データを抽出して影響度に応じた動作
        private void ActionUpdate()
        {
            // Drains the queue chunk by chunk. Inside a chunk, every 0x03 byte closes a frame: the
            // bytes before it, joined to any partial frame already in _memory, form the complete
            // frame. The bytes after the last 0x03 are saved in _memory for the next chunk. Each
            // complete frame is then searched for a name and a payload and dispatched.
            var title = "Converter.ActionUpdate()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;

            // Ends only when the queue is found empty under the lock, so the loop also handles
            // chunks that Enqueue adds while earlier ones are being parsed.
            while (true)
            {
                byte[] bytes = null;

                postscript = title + "バッファを取得";
                // Only the dequeue is locked. The chunk is parsed without holding _asyncBuffers,
                // so Enqueue is not blocked while a frame is handled.
                lock (_asyncBuffers)
                {
                    if (_buffers.Count <= 0)
                    { break; }
                    else
                    { bytes = _buffers.Dequeue(); }
                }

                // indexStart marks the first byte of this chunk not yet moved into a frame.
                // Example: a 10-byte chunk with 0x03 at index 6 writes bytes 0 to 5 to the frame
                // and sets indexStart to 7. After the loop, bytes 7 to 9 are kept in _memory.
                var indexStart = 0;

                postscript = "Analysis";
                for (var index = indexStart; index < bytes.Length; index++)
                {
                    // A chunk may hold several 0x03 bytes, and each one yields its own frame. A
                    // chunk with no 0x03 at all is appended whole to _memory after this loop.
                    if (bytes[index] == (Byte)0x03)
                    {
                        // 終了文字が見つかった
                        Byte[] memories = null;

                        lock (_asyncMemory)
                        {
                            // Appends this chunk's part of the frame after the bytes already
                            // buffered, so a frame split across chunks is joined in arrival order.
                            // With 0x03 at index indexStart, zero bytes are written and the frame
                            // is whatever _memory already held.
                            _memory.Write(bytes, indexStart, index - indexStart);
                            memories = _memory.ToArray();
                            // A fresh stream starts the next frame. The 0x03 itself belongs to
                            // neither frame because indexStart moves past it.
                            _memory = new System.IO.MemoryStream();
                            indexStart = index + 1;
                        }

                        // start stays -1 until the first 0x01 is seen, then holds the index of the
                        // first name byte. Bytes before that 0x01, including any 0x02, are
                        // ignored. A frame with no 0x01, or with no 0x02 after it, is dropped
                        // without dispatch, signal or log.
                        int start = -1;
                        for (int scan = 0; scan < memories.Length; scan++)
                        {
                            if (start < 0)
                            {
                                if (memories[scan] == (Byte)0x01)
                                { start = scan + 1; }
                            }
                            else if (memories[scan] == (Byte)0x02)
                            {
                                // 文字列の終了を検出
                                var size = scan - start;
                                // The name is the bytes strictly between the 0x01 and the first
                                // 0x02 after it. Example: for the frame [0x01, 'A', 'B', 0x02, x,
                                // y], start is 1 and scan is 3, so size is 2 and the name is "AB".
                                // Adjacent 0x01 and 0x02 give an empty name.
                                byte[] bytesString = new Byte[size];
                                System.Array.Copy(memories, start, bytesString, 0, size);

                                // The payload is everything after the 0x02 to the end of the
                                // frame. In the example above that is 6 - 3 - 1 = 2 bytes,
                                // starting at index 4. It is empty when the 0x02 is the last byte
                                // of the frame.
                                size = (memories.Length - scan - 1);
                                using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
                                {
                                    memoryStream.Write(memories, scan + 1, size);
                                    // Rewinds after Write so the handler's deserializer starts at
                                    // the first payload byte and not at the end of the stream.
                                    memoryStream.Position = 0;
                                    // The name is decoded as UTF-8 and must match one of the case
                                    // labels exactly. An unmatched name runs no handler, but it is
                                    // still signalled and logged below.
                                    var name = System.Text.Encoding.UTF8.GetString(bytesString);

                                    // Every handler receives the same payload stream and catches
                                    // its own exceptions, so one malformed payload is logged and
                                    // reported without stopping the drain of the queue.
                                    switch (name)
                                    {
                                        case "Equipment":
                                            // 基本設定
                                            postscript = "UpdateEquipment()";
                                            UpdateEquipment(memoryStream);
                                            break;
                                        case "Display":
                                            // ディスプレーの状態
                                            postscript = "UpdateDisplay()";
                                            UpdateDisplay(memoryStream);
                                            break;
                                        case "MainCamera":
                                            // カメラの校正(メイン)
                                            postscript = "UpdateMainCamera()";
                                            UpdateMainCamera(memoryStream);
                                            break;
                                        case "TrajectoryCamera":
                                            // カメラの校正(弾道)
                                            postscript = "UpdateTrajectoryCamera()";
                                            UpdateTrajectoryCamera(memoryStream);
                                            break;
                                        case "MeasurementCamera":
                                            // カメラの校正(測定)
                                            postscript = "UpdateMeasurementCamera()";
                                            UpdateMeasurementCamera(memoryStream);
                                            break;
                                        case "Arrangement":
                                            // 配置図
                                            postscript = "UpdateArrangement()";
                                            UpdateArrangement(memoryStream);
                                            break;
                                        case "Scene":
                                            // シーン変更
                                            postscript = "ChangeScene()";
                                            ChangeScene(memoryStream);
                                            break;
                                        case "Preview":
                                            // 撮像画像
                                            postscript = "UpdatePreview()";
                                            UpdatePreview(memoryStream);
                                            break;
                                        case "Reset":
                                            // 結果クリア
                                            postscript = "UpdateReset()";
                                            UpdateReset(memoryStream);
                                            break;
                                        case "Standard":
                                            // 標準位置
                                            postscript = "UpdateStandard()";
                                            UpdateStandard(memoryStream);
                                            break;
                                        case "Shot":
                                            // 結果更新
                                            postscript = "UpdateShot()";
                                            UpdateShot(memoryStream);
                                            break;
                                        case "EcoMode":
                                            // エコモード
                                            postscript = "EcoMode()";
                                            // For EcoMode the payload is not read; only the name
                                            // selects the action.
                                            NoticeEcoMode();
                                            break;
                                        case "AIClubChange":
                                            // AIClubChange                                            
                                            postscript = "AIClubChange";
                                            AIClubChange(memoryStream);
                                            break;
                                    }

                                    // 処理結果を処理側に通知する
                                    postscript = "Event.Signal()";
                                    // A signal carrying the name is set after every parsed frame,
                                    // whether a case matched or not and whether or not the
                                    // handler's own catch block ran.
                                    var signal = new Converter.Event.Signal();

                                    postscript = "Event.Signal.Set():" + name;
                                    signal.Set(name);

                                    managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                                }
                                // Only the first name and payload pair in a frame is used. Once
                                // the 0x02 is found the scan stops, so any later 0x01 or 0x02 in
                                // the frame stays part of the payload.
                                break;
                            }
                        }
                    }
                }

                // 終了フラグが終了するまでのバッファを残す
                if (indexStart < bytes.Length)
                {
                    // Bytes after the last 0x03 of the chunk begin the next frame and are appended
                    // to _memory. When the chunk ends with 0x03, indexStart equals its length and
                    // nothing is kept.
                    lock (_asyncMemory)
                    { _memory.Write(bytes, indexStart, bytes.Length - indexStart); }
                }
            }
        }
        #endregion

        #region 状態変更
        // 基本設定
        private void UpdateEquipment(System.IO.MemoryStream value)
        {
            // Applies an equipment package in this order: deserialize it, copy its Data into the
            // current configuration, log the language and orientation flags, reload the
            // localization for its Language, store the configuration, write it to file, then post
            // CallEquipment and CallCamera. Because the steps run in that order, a failure while
            // reading the language file leaves the configuration neither set nor written, and the
            // catch logs the raw payload text instead.
            var title = "Converter.UpdateEquipment()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerSetting = Singleton.Template<Setting.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                // A new serializer is built for each message. The payload has to be JSON matching
                // Tool.Package with Parameter.Equipment as its type argument, or ReadObject throws
                // into the catch block.
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Equipment>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Equipment> package = (Tool.Package<Parameter.Equipment>)(serializer.ReadObject(value));

                postscript = "Setting.Manager.GetConfiguration()";
                var configuration = managerSetting.GetConfiguration();

                // Stores the object returned by Clone rather than the package's own Data object.
                configuration.Equipment = package.Data.Clone();

                postscript = "Language:" + configuration.Equipment.Language;
                postscript += ",LeftOrigin:" + configuration.Equipment.LeftOrigin.ToString();
                postscript += ",FlipSideUp:" + configuration.Equipment.FlipSideUp.ToString();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Localization.Manager.FileRead():" + configuration.Equipment.Language;
                // The language name comes straight from the received package and is loaded before
                // the configuration is stored.
                managerLocalization.FileRead(configuration.Equipment.Language);
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Setting.Manager.SetConfiguration()";
                managerSetting.SetConfiguration(configuration);
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Setting.Manager.FileWrite()";
                // SetConfiguration runs before FileWrite, so if writing the file fails, the
                // in-memory configuration has already changed; the same holds in every handler
                // below that saves settings.
                managerSetting.FileWrite();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                // Callbacks are posted only while a context is set. The lock keeps Context from
                // changing between the null check and Post.
                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        // The lambda runs through the context after this method has returned.
                        // Equipment subscribers are called before camera subscribers, and each
                        // call gets its own information log line.
                        _context.Post((state) =>
                        {
                            // 設備要求(処理側から)
                            postscript = "CallEquipment()";
                            CallEquipment();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                            // カメラ要求(処理側から)
                            postscript = "CallCamera()";
                            CallCamera();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                // The whole payload is decoded and logged so that a payload that failed to parse
                // can be read in the log. ToArray returns all bytes of the stream whatever its
                // current position.
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                // Receive errors are shown with the localized ErrorConverterLoss text in magenta.
                // The method then returns normally, so ActionUpdate still signals the name.
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        // ディスプレーの状態
        private void UpdateDisplay(System.IO.MemoryStream value)
        {
            // Same flow as the equipment handler, for display data. The received position and size
            // are logged, stored in configuration.Display and written to file. NotificationDisplay
            // is then posted with a DisplayArgs created without arguments, so the new values are
            // not passed in the event arguments.
            var title = "Converter.UpdateDisplay()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerSetting = Singleton.Template<Setting.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Display>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Display> package = (Tool.Package<Parameter.Display>)(serializer.ReadObject(value));

                postscript = "Setting.Manager.GetConfiguration()";
                var configuration = managerSetting.GetConfiguration();

                configuration.Display = package.Data.Clone();

                postscript = "Position:" + configuration.Display.X.ToString();
                postscript += "," + configuration.Display.Y.ToString();
                postscript += ",Size:" + configuration.Display.Width.ToString();
                postscript += "," + configuration.Display.Height.ToString();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Setting.Manager.SetConfiguration()";
                managerSetting.SetConfiguration(configuration);

                postscript = "Setting.Manager.FileWrite()";
                managerSetting.FileWrite();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                
                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // ディスプレー表示
                            postscript = "NotificationDisplay()";
                            // Display handlers run through the context, not on the worker thread,
                            // after the file has been written.
                            NotificationDisplay(new Event.DisplayArgs());
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        // カメラの校正(メイン)
        private void UpdateMainCamera(System.IO.MemoryStream value)
        {
            // Stores the received camera values as the main camera configuration, logs position,
            // rotation and field of view, writes the settings file and posts only CallCamera.
            var title = "Converter.UpdateMainCamera()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerSetting = Singleton.Template<Setting.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Camera>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Camera> package = (Tool.Package<Parameter.Camera>)(serializer.ReadObject(value));

                postscript = "Setting.Manager.GetConfiguration()";
                var configuration = managerSetting.GetConfiguration();

                configuration.MainCamera = package.Data.Clone();

                // Each vector component is logged separately with its default ToString, in X, Y, Z
                // order.
                postscript = "Position:" + configuration.MainCamera.Position.X.ToString();
                postscript += "," + configuration.MainCamera.Position.Y.ToString();
                postscript += "," + configuration.MainCamera.Position.Z.ToString();
                postscript += ",Rotation:" + configuration.MainCamera.Rotation.X.ToString();
                postscript += "," + configuration.MainCamera.Rotation.Y.ToString();
                postscript += "," + configuration.MainCamera.Rotation.Z.ToString();
                postscript += ",FieldOfView:" + configuration.MainCamera.FieldOfView.ToString();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Setting.Manager.SetConfiguration()";
                managerSetting.SetConfiguration(configuration);

                postscript = "Setting.Manager.FileWrite()";
                managerSetting.FileWrite();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // カメラ要求(処理側から)
                            postscript = "CallCamera()";
                            CallCamera();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        // カメラの校正(弾道)
        private void UpdateTrajectoryCamera(System.IO.MemoryStream value)
        {
            // Uses the same Parameter.Camera type and flow as the main camera handler, but fills
            // TrajectoryCamera and does not log the values.
            var title = "Converter.UpdateTrajectoryCamera()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerSetting = Singleton.Template<Setting.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Camera>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Camera> package = (Tool.Package<Parameter.Camera>)(serializer.ReadObject(value));

                postscript = "Setting.Manager.GetConfiguration()";
                var configuration = managerSetting.GetConfiguration();

                configuration.TrajectoryCamera = package.Data.Clone();

                postscript = "Setting.Manager.SetConfiguration()";
                managerSetting.SetConfiguration(configuration);

                postscript = "Setting.Manager.FileWrite()";
                managerSetting.FileWrite();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // カメラ要求(処理側から)
                            postscript = "CallCamera()";
                            CallCamera();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        // カメラの校正(測定)
        private void UpdateMeasurementCamera(System.IO.MemoryStream value)
        {
            // Fills the MeasurementCamera member with the same flow. All three camera handlers
            // notify the same DelegateCamera subscribers, so a subscriber cannot tell from the
            // call which camera changed.
            var title = "Converter.UpdateMeasurementCamera()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerSetting = Singleton.Template<Setting.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Camera>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Camera> package = (Tool.Package<Parameter.Camera>)(serializer.ReadObject(value));

                postscript = "Setting.Manager.GetConfiguration()";
                var configuration = managerSetting.GetConfiguration();

                configuration.MeasurementCamera = package.Data.Clone();

                postscript = "Setting.Manager.SetConfiguration()";
                managerSetting.SetConfiguration(configuration);

                postscript = "Setting.Manager.FileWrite()";
                managerSetting.FileWrite();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // カメラ要求(処理側から)
                            postscript = "CallCamera()";
                            CallCamera();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        #endregion

        // 配置図
        #region 配置図
        // コールバック
        #region コールバック
        public delegate void DelegateArrangement();
        /// <summary>
        /// Adds a subscriber under _async_arrangement. Attaching the same delegate twice makes it
        /// run twice per call.
        /// </summary>
        public void AttachArrangement(DelegateArrangement origin)
        {
            lock (_async_arrangement)
            { _arrangement += origin; }
        }
        /// <summary>
        /// Removing a delegate drops its last matching occurrence; removing one that was never
        /// attached changes nothing.
        /// </summary>
        public void DetachArrangement(DelegateArrangement origin)
        {
            lock (_async_arrangement)
            { _arrangement -= origin; }
        }
        /// <summary>
        /// Invokes every attached subscriber in attach order while still holding
        /// _async_arrangement, so an Attach or Detach from another thread waits until all
        /// subscribers return. On the same thread the lock is re-entrant, and a change made inside
        /// a subscriber takes effect from the next call. With nothing attached it returns at once.
        /// </summary>
        private void CallArrangement()
        {
            DelegateArrangement callback;

            lock (_async_arrangement)
            {
                if (_arrangement == null) { return; }
                callback = _arrangement;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _async_arrangement = new Object();
        // コールバック変数
        private DelegateArrangement _arrangement;
        #endregion

        /// <summary>
        /// Stores the arrangement package in the configuration and writes it to file, then copies
        /// its Show flag to Status.Manager.Arrangement on the worker thread. After that it posts
        /// CallArrangement followed by CallActive. The status flag is set before the post, so
        /// subscribers of both callbacks already see the new value.
        /// </summary>
        private void UpdateArrangement(System.IO.MemoryStream value)
        {
            var title = "Converter.UpdateArrangement()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerSetting = Singleton.Template<Setting.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Arrangement>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Arrangement> package = (Tool.Package<Parameter.Arrangement>)(serializer.ReadObject(value));

                postscript = "Setting.Manager.GetConfiguration()";
                var configuration = managerSetting.GetConfiguration();

                // The configuration keeps the object returned by Clone, while the status flag
                // below is read from the package itself.
                configuration.Arrangement = package.Data.Clone();

                postscript = "Setting.Manager.SetConfiguration()";
                managerSetting.SetConfiguration(configuration);

                postscript = "Setting.Manager.FileWrite()";
                managerSetting.FileWrite();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Status.Manager.Arrangement:" + package.Data.Show.ToString();
                managerStatus.Arrangement = package.Data.Show;
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // 配置図
                            postscript = "CallArrangement()";
                            CallArrangement();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                            // 動作
                            postscript = "CallActive()";
                            CallActive();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }
        #endregion

        // 操作
        #region 操作
        // コールバック
        #region コールバック
        public delegate void DelegateActive();
        /// <summary>
        /// Active subscribers are called after arrangement, standard, preview and shot messages, so
        /// one subscriber reacts to several kinds of change.
        /// </summary>
        public void AttachActive(DelegateActive origin)
        {
            lock (_async_active)
            { _active += origin; }
        }
        public void DetachActive(DelegateActive origin)
        {
            lock (_async_active)
            { _active -= origin; }
        }
        /// <summary>
        /// Same locking and call pattern as CallArrangement; subscribers run in attach order under
        /// _async_active.
        /// </summary>
        private void CallActive()
        {
            DelegateActive callback;

            lock (_async_active)
            {
                if (_active == null) { return; }
                callback = _active;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _async_active = new Object();
        // コールバック変数
        private DelegateActive _active;
        #endregion
        /// <summary>
        /// Maps the received scene category to a scene path. When a path is found, it posts a
        /// lambda that starts loading that scene and then calls the equipment subscribers. Quit
        /// loads no scene: it calls NotificationExit directly on the worker thread and leaves path
        /// empty. A category with no case also leaves path empty, so nothing is posted in either
        /// case.
        /// </summary>
        private void ChangeScene(System.IO.MemoryStream value)
        {
            var title = "Converter.ChangeScene()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Scene>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                var package = (Tool.Package<Parameter.Scene>)(serializer.ReadObject(value));

                // An empty path means no scene change; after the switch, path is the only thing
                // tested.
                var path = "";
                switch (package.Data.Category)
                {
                    case Parameter.Scene.EnumCategory.Run:
                        path = "Scenes/運転";
                        break;
                    case Parameter.Scene.EnumCategory.ProjectorPosition:
                        path = "Scenes/プロジェクターの位置";
                        break;
                    case Parameter.Scene.EnumCategory.CameraTransform:
                        path = "Scenes/カメラの校正";
                        break;
                    case Parameter.Scene.EnumCategory.ProjectionTransform:
                        path = "Scenes/投影の校正";
                        break;
                    case Parameter.Scene.EnumCategory.Quit:
                        // Runs synchronously here, so the exit handlers and the stop request
                        // happen before the log line below is written.
                        NotificationExit(new Event.ExitArgs());
                        break;
                }

                // postscript is appended to here rather than reset, so the log line also shows the
                // ReadObject step, followed by the category and the chosen path.
                postscript += "," + package.Data.Category.ToString();
                postscript += "," + path;
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);



                lock (_asyncContext)
                {
                    // With an empty path, or with no context set, the method ends after the log
                    // line above.
                    if (0 < path.Length)
                    {
                        if (_context != null)
                        {
                            _context.Post((state) =>
                            {
                                // シーン変更              
                                postscript = "SceneManager.LoadSceneAsync():" + package.Data.Category.ToString();
                                // The Unity scene call is made from the posted lambda rather than
                                // from this worker thread. The returned operation is not kept, so
                                // CallEquipment runs as soon as the load has started, not when it
                                // has finished.
                                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(path);
                                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                                // 設備要求(処理側から)
                                postscript = "CallEquipment()";
                                CallEquipment();
                                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                            }, null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        #endregion

        // 終了
        #region 終了
        private event System.EventHandler<Event.ExitArgs> _exit_handler;
        /// <summary>
        /// Exit handlers are kept in a private event so only this class can raise it. Register,
        /// release and raise all take _async_exit_handler.
        /// </summary>
        public void RegisterExitHandler(System.EventHandler<Event.ExitArgs> origin)
        {
            lock (_async_exit_handler)
            { this._exit_handler += origin; }
        }
        public void ReleaseExitHandler(System.EventHandler<Event.ExitArgs> origin)
        {
            lock (_async_exit_handler)
            { this._exit_handler -= origin; }
        }
        /// <summary>
        /// Shuts the worker down after a Quit scene request. It raises the exit handlers, ends the
        /// receiver manager, sets RequestStop and then sets _request. The handlers therefore run
        /// before the receiver manager is ended.
        /// </summary>
        private void NotificationExit(Event.ExitArgs args)
        {
            var title = "Conveter.NotificationExit()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerReceiver = Singleton.Template<Receiver.Manager>.Instance;

            lock (_async_exit_handler)
            {
                // Handlers get a null sender, so they cannot use it to find this worker.
                if (_exit_handler != null)
                { _exit_handler(null, args); }
            }

            postscript = "Receiver.Manager.End()";
            managerReceiver.End();

            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

            postscript = "RequestStop:true";
            // RequestStop is set before _request.Set, so the stop flag is already true when
            // _request is set.
            this.RequestStop = true;

            // UDPでスレッドを改修していると、10秒後にスレッドのエラーが出る
            this._request.Set();

            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
        }
        // スレッド間データの排他制御用
        private readonly object _async_exit_handler = new Object();
        #endregion

        // ディスプレー表示
        #region ディスプレー表示
        private event System.EventHandler<Event.DisplayArgs> _display_handler;
        /// <summary>
        /// Display handlers use the same private-event pattern as exit handlers. Only UpdateDisplay
        /// raises them, through a posted lambda.
        /// </summary>
        public void RegisterDisplayHandler(System.EventHandler<Event.DisplayArgs> origin)
        {
            lock (_async_display_handler)
            { this._display_handler += origin; }
        }
        public void ReleaseDisplayHandler(System.EventHandler<Event.DisplayArgs> origin)
        {
            lock (_async_display_handler)
            { this._display_handler -= origin; }
        }
        /// <summary>
        /// Raises the handlers with a null sender while holding _async_display_handler; with none
        /// registered it does nothing.
        /// </summary>
        private void NotificationDisplay(Event.DisplayArgs args)
        {
            lock (_async_display_handler)
            {
                if (_display_handler != null)
                { _display_handler.Invoke(null, args); }
            }
        }
        // スレッド間データの排他制御用
        private readonly object _async_display_handler = new Object();
        #endregion

        // ステータス
        #region ステータス
        // コールバック
        #region コールバック
        public delegate void DelegateStandard();
        /// <summary>
        /// Standard subscribers are called after a Standard message, and after a Reset whose
        /// Standard flag is true.
        /// </summary>
        public void AttachStandard(DelegateStandard origin)
        {
            lock (_async_standard)
            { _standard += origin; }
        }
        public void DetachStandard(DelegateStandard origin)
        {
            lock (_async_standard)
            { _standard -= origin; }
        }
        /// <summary>
        /// Same pattern as the other Call methods; subscribers run under _async_standard.
        /// </summary>
        private void CallStandard()
        {
            DelegateStandard callback;

            lock (_async_standard)
            {
                if (_standard == null) { return; }
                callback = _standard;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _async_standard = new Object();
        // コールバック変数
        private DelegateStandard _standard;
        #endregion

        // 標準位置
        private void UpdateStandard(System.IO.MemoryStream value)
        {
            // Applies a received standard result. It logs the Show, Find, Center and Degree values
            // and passes the package Data to Result.Manager.SetStandard. It copies Show to
            // Status.Manager.Standard and Find to Status.Manager.BallDetection. It then posts
            // CallStandard, CallActive and CallNoticeEcoMode(false) in that order, so a Standard
            // message calls the eco-mode subscribers with false, the opposite of an EcoMode
            // message.
            var title = "Converter.UpdateStandard()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerResult = Singleton.Template<Result.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Result.Standard>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Result.Standard> package = (Tool.Package<Result.Standard>)(serializer.ReadObject(value));

                postscript = "Result.Manager.SetStandard()";
                postscript += ",Show:" + package.Data.Show.ToString();
                postscript += ",Find:" + package.Data.Find.ToString();
                postscript += ",Center:" + package.Data.Center.X.ToString();
                postscript += "," + package.Data.Center.Y.ToString();
                postscript += "," + package.Data.Center.Z.ToString();
                postscript += ",Degree:" + package.Data.Degree.X.ToString();
                postscript += "," + package.Data.Degree.Y.ToString();
                postscript += "," + package.Data.Degree.Z.ToString();
                // The Data object itself is handed to the result manager, and no settings file is
                // written by this handler.
                managerResult.SetStandard(package.Data);
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Status.Manager.Standard";
                // Status flags are set on the worker thread before the post, so the posted
                // subscribers read the updated values.
                managerStatus.Standard = package.Data.Show;
                managerStatus.BallDetection = package.Data.Find;

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // 標準位置(処理側から)
                            postscript = "CallStandard()";
                            CallStandard();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                            // 動作(処理側から)
                            postscript = "CallActive()";
                            CallActive();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                            // エコモード解除を通知する
                            postscript = "CallNoticeEcoMode(false)";
                            CallNoticeEcoMode(false);
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        // 撮像画像
        private void UpdatePreview(System.IO.MemoryStream value)
        {
            // Copies the received Show flag to Status.Manager.Preview and posts CallActive. A
            // preview package changes no configuration, and nothing is saved to file.
            var title = "Converter.UpdatePreview()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Parameter.Preview>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Parameter.Preview> package = (Tool.Package<Parameter.Preview>)(serializer.ReadObject(value));

                // postscript is appended to here rather than reset, so the log line reads
                // "DataContractJsonSerializer.ReadObject(),<Show>".
                postscript += "," + package.Data.Show.ToString();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                postscript = "Status.Manager.Preview:" + package.Data.Show.ToString();
                managerStatus.Preview = package.Data.Show;

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // 動作(処理側から)
                            postscript = "CallActive()";
                            CallActive();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }
        #endregion

        // 結果
        #region 結果
        // コールバック
        #region コールバック
        public delegate void DelegateResultClear();
        /// <summary>
        /// Result-clear subscribers are called only by a Reset message whose Shot flag is true,
        /// after Result.Manager.ClearShots has already run.
        /// </summary>
        public void AttachResultClear(DelegateResultClear value)
        {
            lock (_asyncResultClear)
            { _resultClear += value; }
        }
        public void DetachResultClear(DelegateResultClear value)
        {
            lock (_asyncResultClear)
            { _resultClear -= value; }
        }
        /// <summary>
        /// Same pattern as the other Call methods, under _asyncResultClear.
        /// </summary>
        private void CallResultClear()
        {
            DelegateResultClear callback;

            lock (_asyncResultClear)
            {
                if (_resultClear == null) { return; }
                callback = _resultClear;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _asyncResultClear = new Object();
        // コールバック変数
        private DelegateResultClear _resultClear;

        /// <summary>
        /// Result-update subscribers are called only after a Shot message, once the shot has been
        /// added to Result.Manager and after the active subscribers have run.
        /// </summary>
        public delegate void DelegateResultUpdate();
        public void AttachResultUpdate(DelegateResultUpdate value)
        {
            lock (_asyncResultUpdate)
            { _resultUpdate += value; }
        }
        public void DetachResultUpdate(DelegateResultUpdate value)
        {
            lock (_asyncResultUpdate)
            { _resultUpdate -= value; }
        }
        /// <summary>
        /// Same pattern as the other Call methods, under _asyncResultUpdate.
        /// </summary>
        private void CallResultUpdate()
        {
            DelegateResultUpdate callback;

            lock (_asyncResultUpdate)
            {
                if (_resultUpdate == null) { return; }
                callback = _resultUpdate;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _asyncResultUpdate = new Object();
        // コールバック変数
        private DelegateResultUpdate _resultUpdate;
        #endregion

        // 結果クリア
        private void UpdateReset(System.IO.MemoryStream value)
        {
            // Handles a Reset package with two independent flags: Standard replaces the stored
            // standard, and Shot clears the stored shots. The result changes happen at once on the
            // worker thread, and the matching callbacks are posted. Status.Manager.Clear runs last
            // in every case, even when both flags are false. The post is not waited for, so the
            // status clear does not wait for the posted callbacks.
            var title = "Converter.UpdateReset()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerResult = Singleton.Template<Result.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Result.Reset>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Result.Reset> package = (Tool.Package<Result.Reset>)(serializer.ReadObject(value));

                if (package.Data.Standard == true)
                {
                    postscript = "Result.Manager.SetStandard()";
                    // Replaces the stored standard with a newly constructed Result.Standard
                    // instead of removing it.
                    managerResult.SetStandard(new Result.Standard());
                    managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                }

                if (package.Data.Shot == true)
                {
                    postscript = "Result.Manager.ClearShots()";
                    managerResult.ClearShots();
                    managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                }

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // The posted lambda reads the captured package again, so the same
                            // flags that chose the result changes above also choose the callbacks.
                            // For example, Standard true and Shot false gives SetStandard now and
                            // CallStandard later, with no clear.
                            if (package.Data.Standard == true)
                            {
                                // 標準位置(処理側から)
                                postscript = "CallStandard()";
                                CallStandard();
                                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                            }

                            if (package.Data.Shot == true)
                            {
                                // 結果クリア(処理側から)
                                postscript = "CallResultClear()";
                                CallResultClear();
                                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                            }
                        }, null);
                    }
                }

                postscript = "Status.Manager.Clear()";
                // Runs whether or not a context is set and whatever the flags were.
                managerStatus.Clear();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }

        /// <summary>
        /// Adds a received shot to Result.Manager. It logs the club fields, then, for each frame,
        /// sets Face.Degree to a clone of Face.OriginDegree and logs ball and face values at debug
        /// level. It logs each trajectory ball by its key, stores the whole shot with AdditionShot,
        /// and posts CallActive followed by CallResultUpdate.
        /// </summary>
        private void UpdateShot(System.IO.MemoryStream value)
        {
            var title = "Converter.UpdateShot()";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
            var managerResult = Singleton.Template<Result.Manager>.Instance;
            var managerStatus = Singleton.Template<Status.Manager>.Instance;

            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool.Package<Result.Shot>));
                postscript = "DataContractJsonSerializer.ReadObject()";
                Tool.Package<Result.Shot> package = (Tool.Package<Result.Shot>)(serializer.ReadObject(value));

                postscript = "Club";
                postscript += ",Category:" + package.Data.ClubCategory.ToString();
                postscript += ",Index:" + package.Data.ClubIndexName;
                postscript += ",ClubShotNo:" + package.Data.ClubShotNo.ToString();
                postscript += ",ClubColor:" + package.Data.ClubColor;
                postscript += ",ClubPath:" + package.Data.ShowClubPath.ToString();
                postscript += ",Face:" + package.Data.ShowFace.ToString();
                postscript += ",Shaft:" + package.Data.ShowShaft.ToString();
                postscript += ",Logo:" + package.Data.ShowLogo.ToString();
                postscript += ",Animation:" + package.Data.ValidAnimation.ToString();
                postscript += ",NiceShot:" + package.Data.NiceShot.ToString();
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                // Select pairs each frame with its zero-based position, and the log shows it
                // one-based, so the first frame appears as "Frame:1". An empty frame list logs
                // nothing here.
                foreach ((Result.Frame frame, int index) in package.Data.Frames.Select((frame, index) => (frame, index)))
                {
                    // Overwrites each frame's face Degree with a clone of OriginDegree before
                    // logging and before the shot is stored, so both the log and Result.Manager
                    // get the origin value, not the received Degree.
                    frame.Face.Degree = frame.Face.OriginDegree.Clone();
                    postscript = "Frame:" + (index + 1).ToString();
                    postscript += ",Ball:" + frame.Ball.Valid.ToString();
                    postscript += ",Location:" + frame.Ball.Location.X.ToString();
                    postscript += "," + frame.Ball.Location.Y.ToString();
                    postscript += "," + frame.Ball.Location.Z.ToString();
                    postscript += ",Degree:" + frame.Ball.Degree.X.ToString();
                    postscript += "," + frame.Ball.Degree.Y.ToString();
                    postscript += "," + frame.Ball.Degree.Z.ToString();
                    managerTransfer.Output(Transfer.Logging.Level.Debug, title + "," + postscript);

                    postscript = "Frame:" + (index + 1).ToString();
                    postscript += ",Face:" + frame.Face.Valid.ToString();
                    postscript += ",Location:" + frame.Face.Location.X.ToString();
                    postscript += "," + frame.Face.Location.Y.ToString();
                    postscript += "," + frame.Face.Location.Z.ToString();
                    postscript += ",Degree:" + frame.Face.Degree.X.ToString();
                    postscript += "," + frame.Face.Degree.Y.ToString();
                    postscript += "," + frame.Face.Degree.Z.ToString();
                    managerTransfer.Output(Transfer.Logging.Level.Debug, title + "," + postscript);
                }

                // Trajectory balls are keyed by a double, which is logged with its default
                // ToString; only their locations are logged.
                foreach (KeyValuePair<double, Result.Ball> balls in package.Data.Trajectory.Balls)
                {
                    postscript = "Ball:" + balls.Key.ToString();
                    postscript += ",Location:" + balls.Value.Location.X.ToString();
                    postscript += "," + balls.Value.Location.Y.ToString();
                    postscript += "," + balls.Value.Location.Z.ToString();
                    managerTransfer.Output(Transfer.Logging.Level.Debug, title + "," + postscript);
                }

                postscript = "Result.Manager.AdditionShot()";
                // The frames changed in the loop above belong to package.Data, so AdditionShot
                // receives them already adjusted.
                managerResult.AdditionShot(package.Data);
                managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                lock (_asyncContext)
                {
                    if (_context != null)
                    {
                        _context.Post((state) =>
                        {
                            // 動作(処理側から)
                            postscript = "CallActive()";
                            CallActive();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);

                            // 結果更新(処理側から)
                            postscript = "CallResultUpdate()";
                            CallResultUpdate();
                            managerTransfer.Output(Transfer.Logging.Level.Information, title + "," + postscript);
                        }, null);
                    }
                }
            }
            catch (Exception exception)
            {
                postscript += "," + exception.Message;
                postscript += "," + System.Text.Encoding.UTF8.GetString(value.ToArray());
                managerTransfer.Output(Transfer.Logging.Level.Error, title + "," + postscript);
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }
        #endregion

        // エコモード状態
        #region エコモード状態
        // コールバック
        #region コールバック
        public delegate void DelegateNoticeEcoMode(bool ecoMode);
        /// <summary>
        /// Eco-mode subscribers receive true after an EcoMode message and false after a Standard
        /// message; both calls come from posted lambdas.
        /// </summary>
        public void AttachNoticeEcoMode(DelegateNoticeEcoMode value)
        {
            lock (_asyncNoticeEcoMode)
            { _noticeEcoMode += value; }
        }
        public void DetachNoticeEcoMode(DelegateNoticeEcoMode value)
        {
            lock (_asyncNoticeEcoMode)
            { _noticeEcoMode -= value; }
        }
        /// <summary>
        /// Passes the flag unchanged to every subscriber while holding _asyncNoticeEcoMode.
        /// </summary>
        private void CallNoticeEcoMode(System.Boolean valid)
        {
            DelegateNoticeEcoMode callback;

            lock (_asyncNoticeEcoMode)
            {
                    if (_noticeEcoMode == null) { return; }
                    callback = _noticeEcoMode;

                    callback(valid);
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _asyncNoticeEcoMode = new Object();
        // コールバック変数
        private DelegateNoticeEcoMode _noticeEcoMode;
        #endregion

        // エコモードアクティブ
        private void NoticeEcoMode()
        {
            // Posts CallNoticeEcoMode(true) without reading any payload. With no context it
            // returns without notifying or logging. The information line is written from inside
            // the lambda, after the subscribers have returned.
            var title = "Converter.NoticeEcoMode(),";
            var postscript = "";
            var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
            var level = Transfer.Logging.Level.Information;

            try
            {
                lock (_asyncContext)
                {
                    if (_context == null) { return; }

                    _context.Post((state) =>
                    {
                        postscript = title + "CallNoticeEcoMode(true)";
                        CallNoticeEcoMode(true);
                        managerTransfer.Output(level, postscript);
                    }, null);
                }
            }
            catch (Exception exception)
            {
                level = Transfer.Logging.Level.Error;
                postscript += exception.Message;
                managerTransfer.Output(level, postscript);
                var managerStatus = Singleton.Template<Status.Manager>.Instance;
                var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }
        #endregion

        // AIClubChange状態
        #region AIClubChange状態
        // コールバック
        #region コールバック
        public delegate void DelegateNoticeAiClubChange(string value);
        /// <summary>
        /// AI club change subscribers receive the raw payload text, not a deserialized package.
        /// </summary>
        public void AttachNoticeAiClubChange(DelegateNoticeAiClubChange value)
        {
            lock (_asyncNoticeAiClubChange)
            { _noticeAiClubChange += value; }
        }
        public void DetachNoticeAiClubChange(DelegateNoticeAiClubChange value)
        {
            lock (_asyncNoticeAiClubChange)
            { _noticeAiClubChange -= value; }
        }
        /// <summary>
        /// Same pattern as the other Call methods, passing the text unchanged under
        /// _asyncNoticeAiClubChange.
        /// </summary>
        private void CallNoticeAiClubChange(String value)
        {
            DelegateNoticeAiClubChange callback;

            lock (_asyncNoticeAiClubChange)
            {
                if (_noticeAiClubChange == null) { return; }
                callback = _noticeAiClubChange;

                callback(value);
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _asyncNoticeAiClubChange = new Object();
        // コールバック変数
        private DelegateNoticeAiClubChange _noticeAiClubChange;
        #endregion

        // AIClubChangeアクティブ
        private void AIClubChange(System.IO.MemoryStream value)
        {
                // Decodes the whole payload as UTF-8 and posts it to the AI club change
                // subscribers as a string. No JSON parsing happens here, so the text reaches
                // subscribers exactly as received. With no context set, the decoded text is
                // discarded and nothing is logged.
                var title = "Converter.AIClubChange(),";
                var postscript = "";
                var managerTransfer = Singleton.Template<Transfer.Manager>.Instance;
                var level = Transfer.Logging.Level.Information;
                
            try
            {
               // ToArray copies every payload byte whatever the stream position is; an empty
               // payload gives an empty string.
               var msg =  System.Text.Encoding.UTF8.GetString(value.ToArray());
                lock (_asyncContext)
                {
                    if (_context == null) { return; }

                    _context.Post((state) =>
                    {
                        postscript = title + "NoticeAIClubChange()";
                        CallNoticeAiClubChange(msg);
                        managerTransfer.Output(level, postscript);
                    }, null);
                }
            }
            catch (Exception exception)
            {
                level = Transfer.Logging.Level.Error;
                postscript += exception.Message;
                managerTransfer.Output(level, postscript);
                var managerStatus = Singleton.Template<Status.Manager>.Instance;
                var managerLocalization = Singleton.Template<Localization.Manager>.Instance;
                managerStatus.Update(Status.EnumCategory.ReceiveError, managerLocalization.Acquisition("ErrorConverterLoss"), UnityEngine.Color.magenta);
            }
        }
        #endregion

        // 受信データをバッファに追加
        public void Enqueue(Byte[] value)
        {
            // Called by the receiving side with each raw chunk. The array reference itself is
            // queued, so a caller that changes the array afterwards changes what is parsed.
            // Queuing and _request.Set both happen under _asyncBuffers. If Set returns false, the
            // exception reaches the caller after the chunk is already queued.
            var title = "Enqueue(),";

            lock (_asyncBuffers)
            {
                _buffers.Enqueue(value);
                if (!this._request.Set())
                { throw new Exception(title + "要求失敗"); }
            }
        }

        // 要求
        #region 要求
        private OperationType Operation
        {
            // All reads and writes go through _asyncOperation.
            get { lock (_asyncOperation) { return (_operation); } }
            set { lock (_asyncOperation) { _operation = value; } }
        }
        // スレッド間データの排他制御用
        private readonly object _asyncOperation = new Object();

        /// <summary>
        /// Starts in Wait, so the first Action step checks the queue before parsing anything.
        /// </summary>
        private OperationType _operation = OperationType.Wait;
        /// <summary>
        /// Wait checks for queued chunks; Update parses them all and then returns to Wait.
        /// </summary>
        private enum OperationType : int
        {
            Wait,
            Update
        };
        #endregion

        // カメラの校正(メイン)
        #region カメラの校正(メイン)
        // コールバック
        #region コールバック
        public delegate void DelegateCamera();
        /// <summary>
        /// Camera subscribers are called after each of the three camera messages, and after an
        /// Equipment message, where they run after the equipment subscribers.
        /// </summary>
        public void AttachCamera(DelegateCamera value)
        {
            lock (_asyncCamera)
            { _camera += value; }
        }
        public void DetachCamera(DelegateCamera value)
        {
            lock (_asyncCamera)
            { _camera -= value; }
        }
        /// <summary>
        /// Same pattern as the other Call methods, under _asyncCamera.
        /// </summary>
        private void CallCamera()
        {
            DelegateCamera callback;

            lock (_asyncCamera)
            {
                if (_camera == null) { return; }
                callback = _camera;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _asyncCamera = new Object();
        // コールバック変数
        private DelegateCamera _camera;
        #endregion
        #endregion

        // 投射機の位置調整
        #region 投射機の位置調整
        // コールバック
        #region コールバック
        public delegate void DelegateEquipment();
        /// <summary>
        /// Equipment subscribers are called after an Equipment message, and after a Scene message
        /// once the scene load has started.
        /// </summary>
        public void AttachEquipment(DelegateEquipment value)
        {
            lock (_asyncEquipment)
            { _equipment += value; }
        }
        public void DetachEquipment(DelegateEquipment value)
        {
            lock (_asyncEquipment)
            { _equipment -= value; }
        }
        /// <summary>
        /// Same pattern as the other Call methods, under _asyncEquipment; with nothing attached it
        /// returns at once.
        /// </summary>
        private void CallEquipment()
        {
            DelegateEquipment callback;

            lock (_asyncEquipment)
            {
                if (_equipment == null) { return; }
                callback = _equipment;

                callback();
            }
        }
        // スレッド間データの排他制御用
        protected readonly object _asyncEquipment = new Object();
        // コールバック変数
        private DelegateEquipment _equipment;
        #endregion
        #endregion
    }
}
