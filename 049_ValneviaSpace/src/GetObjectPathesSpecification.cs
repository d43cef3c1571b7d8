using System;
using Valnevia.Data.Space;

namespace Valnevia.Space
{
    /// <summary>
    /// Спецификация путей объектов
    /// </summary>
    public class GetObjectPathesSpecification
    {
        /// <summary>
        /// Instances come only from Any, ByRootDefinition and ByRootObjectId, so at most one of
        /// TopObjectId and RootType is set; Any leaves both null.
        /// </summary>
        protected GetObjectPathesSpecification()
        {
        }

        /// <summary>
        /// Все пути
        /// </summary>
        public static GetObjectPathesSpecification Any => new GetObjectPathesSpecification();

        /// <summary>
        /// Все пути, заканчивающиеся заданным типом
        /// </summary>
        /// <param name="rootType">Тип корня пути</param>
        /// <returns>спецификация</returns>
        public static GetObjectPathesSpecification ByRootDefinition(ObjectConsts rootType) =>
            new GetObjectPathesSpecification(rootType);

        /// <summary>
        /// Все пути, заканчивающие идентификатором
        /// </summary>
        /// <param name="rootObjectId">ID объекта</param>
        /// <returns>спецификация</returns>
        public static GetObjectPathesSpecification ByRootObjectId(Guid rootObjectId) =>
            new GetObjectPathesSpecification(rootObjectId);

        protected GetObjectPathesSpecification(ObjectConsts rootType)
        {
            RootType = rootType;
        }

        protected GetObjectPathesSpecification(Guid topObjectId)
        {
            TopObjectId = topObjectId;
        }

        /// <summary>
        /// Set only by ByRootObjectId; null for the other two factories.
        /// </summary>
        public Guid? TopObjectId { get; }

        /// <summary>
        /// Set only by ByRootDefinition; null for the other two factories.
        /// </summary>
        public ObjectConsts? RootType { get; }
    }
}
