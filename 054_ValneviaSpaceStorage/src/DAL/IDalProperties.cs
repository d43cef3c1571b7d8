/*
 * Declares property, property history and blob storage operations over DbObjects row types, with
 * single-item and batch forms of reads, updates and removals.
 */
using System;
using System.Collections.Generic;
using static Valnevia.Space.Storage.DAL.DbObjects;

namespace Valnevia.Space.Storage.DAL;

public interface IDalProperties
{
    IEnumerable<TblProperties> GetProperties(int objectId);

    IEnumerable<TblProperties> GetAllProperties();

	/// <summary>
	/// Passing a single int binds to the overload returning IEnumerable, while passing a collection
	/// returns an IReadOnlyList.
	/// </summary>
	IReadOnlyList<TblProperties> GetProperties(IEnumerable<int> objectsIds);

	IReadOnlyList<int> GetPropertiesOwners(IEnumerable<int> propertiesIds);

	TblProperties GetPropertyByType(int objectId, int propertyType);
        
    IEnumerable<TblProperties> GetPropertiesByIds(IEnumerable<int> propsIds);

    IEnumerable<TblHistoryChangeProperties> GetPropertiesHistory(IEnumerable<int> propsIds);

    int[] AddProperties(IEnumerable<TblProperties> property);

    /// <summary>
    /// The value is typed as object, and the timestamp is a DateTime, unlike the DateTimeOffset
    /// values taken by UpdatePropertyHistory.
    /// </summary>
    void UpdateProperty(int objectId, int idTypeProperty, object value, int quality, DateTime timestamp);

    int UpdateProperties(IEnumerable<TblProperties> properties);

	int UpdateBlobProperties(IReadOnlyList<PropertyBlobUpdate> blobProperties);

	void AddHistoryProperty(TblHistoryChangeProperties historyChangeProperties);

    /// <summary>
    /// Takes propertyId and a timestamp, then the new value, quality and timestamp, with both
    /// timestamps as DateTimeOffset.
    /// </summary>
    void UpdatePropertyHistory(int propertyId, DateTimeOffset timestamp, object newValue, int newQuality, DateTimeOffset newTimestamp);

    int RemoveFromPropertyHistory(IEnumerable<PropertyHistoryItemId> what);

    void AddBlob(int idBlob, byte[] value, DateTime timestamp);

    void AddBlobs(IEnumerable<TblBlobs> blobsInfos);

    TblBlobs GetBlob(int idBlob);

    IEnumerable<TblBlobs> GetBlobs(IEnumerable<int> idBlobs);

    /// <summary>
    /// Unlike AddBlob, this takes an extra isHist flag alongside the blob id, bytes and timestamp.
    /// </summary>
    void UpdateBlob(int idBlob, byte[] value, DateTime timestamp, bool isHist);

    void RemoveProperties(IEnumerable<int> ids);
}
