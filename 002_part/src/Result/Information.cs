/*
 * Carries the outcome of a check: an error code and message, several feature flags, file-save and
 * log-option integers, version, notification, URL and key strings, and a list of software names. A
 * new instance holds an error code of -1, false flags, zero integers, empty strings and an empty
 * array. Update copies every field from another instance and clones the array. SoftwareContains
 * searches that array by exact match, and CanUsePocus is one fixed query built on it. The bool
 * accessors carry U1 marshaling attributes.
 */
using System;


using System.Runtime.InteropServices;

namespace CertificationWrapper. Result  {
  public class Information : IDisposable {
    private int errorCode;
    private string errorMessage;
    private bool zenlanixSdk;
    private bool clubInformation;
    private bool sideCamera;
    private int fileSave;
    private bool measurementUpload;
    private bool bcsEnabled;
    private string designatedSoftwareVersion;
    private string notification;
    /// <summary>
    /// The constructor sets this to an empty array rather than null. SoftwareContains loops over it
    /// and Update clones it, so both read its Length.
    /// </summary>
    private string[ ] software;
    private string customerPageUrl;
    private int logOptions;
    private string fsAppKey;

    public int ErrorCode {
      get { return errorCode; }
      set { errorCode = value; }
    }

    public string ErrorMessage {
      get { return errorMessage; }
      set { errorMessage = value; }
    }

    public bool ZenlanixSdk {
      // U1 marks the value as a one-byte boolean for marshaling, instead of the default four-byte
      // form.
      [return: MarshalAs(UnmanagedType.U1)]
      get { return zenlanixSdk; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { zenlanixSdk = value; }
    }

    public bool ClubInformation {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return clubInformation; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { clubInformation = value; }
    }

    public bool SideCamera {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return sideCamera; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { sideCamera = value; }
    }

    public int FileSave {
      get { return fileSave; }
      set { fileSave = value; }
    }

    public bool MeasurementUpload {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return measurementUpload; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { measurementUpload = value; }
    }

    public bool BCSEnabled {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return bcsEnabled; }
      [param: MarshalAs(UnmanagedType.U1)]
      set { bcsEnabled = value; }
    }

    public string DesignatedSoftwareVersion {
      get { return designatedSoftwareVersion; }
      set { designatedSoftwareVersion = value; }
    }

    public string Notification {
      get { return notification; }
      set { notification = value; }
    }

    public string[ ] Software {
      get { return software; }
      set { software = value; }
    }

    public string CustomerPageUrl {
      get { return customerPageUrl; }
      set { customerPageUrl = value; }
    }

    public int LogOptions {
      get { return logOptions; }
      set { logOptions = value; }
    }

    public string FSAppKey {
      get { return fsAppKey; }
      set { fsAppKey = value; }
    }

    public Information(): base() {
      // The error code begins at -1, while every other integer field begins at 0.
      errorCode = -1;
      errorMessage = "";
      zenlanixSdk = false;
      clubInformation = false;
      sideCamera = false;
      fileSave = 0;
      measurementUpload = false;
      bcsEnabled = false;
      designatedSoftwareVersion = "";
      notification = "";
      software = new string[0];
      customerPageUrl = "";
      logOptions = 0;
      fsAppKey = "";
    }

    public Information op_Assign(Information origin) {
      Update(origin);
      return this;
    }

    public void Update(Information origin) {
      errorCode = origin.errorCode;
      errorMessage = origin.errorMessage;
      zenlanixSdk = origin.zenlanixSdk;
      clubInformation = origin.clubInformation;
      sideCamera = origin.sideCamera;
      fileSave = origin.fileSave;
      measurementUpload = origin.measurementUpload;
      bcsEnabled = origin.bcsEnabled;
      designatedSoftwareVersion = origin.designatedSoftwareVersion;
      notification = origin.notification;
      // Clone gives this instance its own array, so later element writes on the origin's array do
      // not show here. A shallow copy is enough because strings are immutable.
      software = (string[ ])origin.software.Clone();
      logOptions = origin.logOptions;
      // Assigning customerPageUrl after logOptions rather than in declaration order changes
      // nothing, since no field depends on another.
      customerPageUrl = origin.customerPageUrl;
      fsAppKey = origin.fsAppKey;
    }

    /// <summary>
    /// A linear scan using string.Equals, which is ordinal and case-sensitive, stopping at the
    /// first match. For example, with software {"A", "Pocus_SW"} and target "Pocus_SW", it returns
    /// true at index 1. The target "pocus_sw" returns false, and an empty array always returns
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool SoftwareContains(string target) {
      bool found = false;
      for (int index = 0; index < software.Length; index++) {
        if (software[index].Equals(target)) {
          found = true;
          break;
        }
      }

      return found;
    }

    /// <summary>
    /// True only when the software list holds exactly "Pocus_SW".
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool CanUsePocus() {
      return SoftwareContains("Pocus_SW");
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
    }

    /// <summary>
    /// The virtual overload has an empty body, so disposing only suppresses finalization.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}
