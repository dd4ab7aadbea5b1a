/*
 * Holds an activation code, a list of product codes, a software name and version, and a REST API
 * URL as mutable properties. Update copies all of them from another instance, and op_Assign wraps
 * Update so the copy can be chained.
 */
using System;
using System.Collections.Generic;


using System.Runtime.InteropServices;

namespace CertificationWrapper. Parameter  {
  public class Information : IDisposable {
    private string activationCode;
    private List< int> productCodes;
    private string softwareName;
    private string softwareVersion;
    private string restApiUrl;

    public string ActivationCode {
      get {
        return activationCode;
      }

      set {
        activationCode = value;
      }
    }

    /// <summary>
    /// The setter replaces the list reference. Update later clears and refills whatever list is
    /// held, so a list passed in here is changed by Update.
    /// </summary>
    public List< int> ProductCodes {
      get {
        return productCodes;
      }

      set {
        productCodes = value;
      }
    }

    public string SoftwareName {
      get {
        return softwareName;
      }

      set {
        softwareName = value;
      }
    }

    public string SoftwareVersion {
      get {
        return softwareVersion;
      }

      set {
        softwareVersion = value;
      }
    }

    public string RestApiURL {
      get {
        return restApiUrl;
      }

      set {
        restApiUrl = value;
      }
    }

    /// <summary>
    /// The activation code and URL start as empty strings, but the name and version start null.
    /// Callers reading those two must allow for null until they are set.
    /// </summary>
    public Information(): base() {
      activationCode = "";
      productCodes = new List< int>();
      softwareName = null;
      softwareVersion = null;
      restApiUrl = "";
    }

    /// <summary>
    /// Returns this after copying. The origin must be non-null because Update dereferences it.
    /// </summary>
    public Information op_Assign(Information origin) {
      Update(origin);
      return this;
    }

    public void Update(Information origin) {
      activationCode = origin.activationCode;
      // Refills the existing list instead of taking the origin's reference, so the two instances
      // never share one list object.
      productCodes.Clear();
      foreach (int code in origin.productCodes) {
        productCodes.Add(code);
      }

      softwareName = origin.softwareName;
      softwareVersion = origin.softwareVersion;
      restApiUrl = origin.restApiUrl;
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
