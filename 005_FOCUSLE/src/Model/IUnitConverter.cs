/*
 * Converts values to and from one base unit for a unit enum, and names supported units.
 */
using System.Collections.Generic;

namespace FOCUSLE.Model
{
    public interface IUnitConverter<TUnitEnum>
    {
        float ConvertToBase(float value, TUnitEnum unit);

        float ConvertFromBase(float baseValue, TUnitEnum unit);

        string GetBaseUnitName();

        IEnumerable<string> GetSupportedUnits();
    }
}
