namespace DravoDex.DravoDexApi
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Description;
    using System.Xml;

    /// <summary>
    /// Gives the serializers of each operation the known types that its contract method names
    /// with ServiceKnownType. Mono's WCF leaves those out of a synchronous operation's
    /// serializers, and the sync service's change data travels as object.
    /// </summary>
    public sealed class MethodKnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private readonly IList<Type> knownTypes;

        private MethodKnownTypesSerializerBehavior(OperationDescription operation, IList<Type> knownTypes)
            : base(operation)
        {
            this.knownTypes = knownTypes;
        }

        /// <summary>
        /// Puts the behavior on every operation of the contract; call before the channel opens.
        /// </summary>
        public static void ApplyTo(ContractDescription contract)
        {
            foreach (var operation in contract.Operations)
            {
                var method = operation.SyncMethod ?? operation.BeginMethod;
                var types = method.GetCustomAttributes(typeof(ServiceKnownTypeAttribute), false)
                    .Cast<ServiceKnownTypeAttribute>()
                    .Where(x => x.Type != null)
                    .Select(x => x.Type)
                    .ToList();

                var existing = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (existing != null)
                    operation.Behaviors.Remove(existing);

                operation.Behaviors.Add(new MethodKnownTypesSerializerBehavior(operation, types));
            }
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, this.Merge(knownTypes), this.MaxItemsInObjectGraph, this.IgnoreExtensionDataObject, false, null);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, this.Merge(knownTypes), this.MaxItemsInObjectGraph, this.IgnoreExtensionDataObject, false, null);
        }

        private IEnumerable<Type> Merge(IEnumerable<Type> given)
        {
            return (given ?? Enumerable.Empty<Type>()).Concat(this.knownTypes).Distinct().ToList();
        }
    }
}
