/*
 * Immutable serializable record of one add outcome, pairing the parent and definition ids with the
 * resulting id and an AddResult value.
 */
using System;
using System.Runtime.Serialization;
using Valnevia.Data.Space;

namespace Grid
{
    [Serializable]
    [DataContract]
    public struct AddResultInfo
    {
        [DataMember] private readonly int _id;
        [DataMember] private readonly AddResult _result;
        [DataMember] private readonly int? _parentId;
        [DataMember] private readonly int _definitionId;

        public AddResultInfo(int? parentId, int definitionId, int id, AddResult result)
        {
            _parentId = parentId;
            _definitionId = definitionId;

            _id = id;
            _result = result;
        }

        /// <summary>
        /// Used when no id is available, which sets Id to -1. Note that default(AddResultInfo)
        /// gives Id 0, not -1.
        /// </summary>
        public AddResultInfo(int? parentId, int definitionId, AddResult result)
        {
            _parentId = parentId;
            _definitionId = definitionId;
            _id = -1;

            _result = result;
        }

        public int? ParentId => _parentId;
        public int DefinitionId => _definitionId;

        public int Id => _id;
        public AddResult Result => _result;
    }
}
