// Stand-in for the FDT frame's COM interop types (outside code), used so the DTMs build and run.
// Interfaces only: the property bag persistence the DTM implements and the frame provides, with
// the signatures the DTM fixes. No behaviour lives here.

using System;

namespace Jigfdt.COMInterop
{
    /// <summary>
    /// Reports an object's class id.
    /// </summary>
    public interface UCOMIPersist
    {
        /// <summary>Returns the object's class id.</summary>
        void GetClassID(out Guid pClassID);
    }

    /// <summary>
    /// Persistence of an object in a property bag.
    /// </summary>
    public interface UCOMIPersistPropertyBag
    {
        /// <summary>Initialises a new object that has no saved data.</summary>
        void InitNew();

        /// <summary>Loads the object from the property bag.</summary>
        void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog);

        /// <summary>Saves the object to the property bag.</summary>
        void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties);
    }

    /// <summary>
    /// A bag of named values, provided by the frame.
    /// </summary>
    public interface UCOMIPropertyBag
    {
        /// <summary>Reads the named value; null when there is none.</summary>
        void Read(string pszPropName, out object pVar, UCOMIErrorLog pErrorLog);

        /// <summary>Writes the named value.</summary>
        void Write(string pszPropName, ref object pVar);
    }

    /// <summary>
    /// An error log passed along with Load; the DTM does not call it.
    /// </summary>
    public interface UCOMIErrorLog
    {
    }
}
