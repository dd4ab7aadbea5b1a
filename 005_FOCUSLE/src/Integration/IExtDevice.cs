/*
 * Contract for an external measuring device: list device ids, connect to one by id, run a test
 * shot from a JSON path, query connection state and serial number, check two-stance support, and
 * receive ball status, shot, connect and disconnect events; it is disposable.
 */
using System;

namespace FOCUSLE.Integration
{
    public interface IExtDevice : IDisposable
    {
        void Initialize(CertificationWrapper.Parameter.Information cert_param);

        /// <summary>
        /// デバイス一覧　MG01
        /// </summary>
        /// <exception cref="ApplicationException"></exception>
        string[] GetDevices();

        void Connect(string device_id);

        void Disconnect();

        void TestShot(string json_path);

        bool IsConnected();

        string GetConnectedDeviceSerialNumber();

        bool SupportTwoStance(string device_name);

        event EventHandler<Integration.BallLocation> OnBallStatus;

        event EventHandler<Integration.ShotInfo> OnShot;

        event EventHandler OnConnect;

        event EventHandler OnDisconnect;
    }
}
