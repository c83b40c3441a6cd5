/*
 * Serializable wrapper that reads and writes either its own ConstantValue or the Value of a shared
 * GenericVariable asset, picked by UseConstant, and converts implicitly to the wrapped type.
 */
using System;
using UnityEngine;

namespace Velberen.Plugins.Utils
{
    [Serializable]
    public abstract class GenericReference<VariableWrapper, VariableType> where VariableWrapper : GenericVariable<VariableType>
    {
        [SerializeField] public VariableWrapper Variable;
        [SerializeField] public VariableType ConstantValue;
        /// <summary>
        /// True by default, so a new reference uses ConstantValue until switched.
        /// </summary>
        [SerializeField] public bool UseConstant = true;

        public GenericReference()
        {
        }

        public GenericReference(VariableType value)
        {
            this.UseConstant = true;
            this.ConstantValue = value;
        }
        
        public VariableType Value
        {
            // With UseConstant false, Variable must be assigned, or reading and writing throw on
            // null.
            get { return this.UseConstant ? this.ConstantValue : this.Variable.Value; }
            set
            {
                if (this.UseConstant == false)
                {
                    this.Variable.Value = value;
                }
                else
                {
                    this.ConstantValue = value;
                }
            }
        }
        public static implicit operator VariableType(GenericReference<VariableWrapper, VariableType> reference)
        {
            return reference.Value;
        }
    }
}
