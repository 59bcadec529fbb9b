/*
 * Turns an enum type into a list of PickerModel items, one per value, each pairing its integer
 * with its name; a non-enum type argument throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;

namespace FenriRo.Utility
{
    public static class EnumHelper
    {
        public static List<PickerModel> EnumToPickerModelList<T>() 
        {
            var type = typeof(T);
            if (type.IsEnum)
            {
                List<PickerModel> values = new List<PickerModel>();
                // Unboxing with (int) works only for enums whose underlying type is int.
                foreach (var val in Enum.GetValues(type))
                    values.Add(new PickerModel { Value = (int)val, Text = Enum.GetName(type, (int)val) });

                return values;
            }
            else throw new InvalidOperationException("Type of " + typeof(T).Name + " is not an enum.");
        }
    }
}
