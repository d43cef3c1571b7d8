/*
 * Tags a method with a contract name that Executor matches to find and invoke it.
 */
using System;

namespace Valnevia.Data.Storage.Interfaces.Reflection.Attributes
{
    public class ContractMethodAttribute : Attribute
    {
        public ContractMethodAttribute(string contractMethodName)
        {
            ContractMethodName = contractMethodName;
        }

        public string ContractMethodName { get; }
    }
}
