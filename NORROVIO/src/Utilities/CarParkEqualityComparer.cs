/*
 * Treats car park models as equal when their CarParkCode values match and hashes by that code, so
 * sets and Distinct collapse duplicates by code.
 */
using NORROVIO.Models;
using System.Collections.Generic;

namespace NORROVIO.Utilities
{
    public class CarParkEqualityComparer : IEqualityComparer<CarParkModel>
    {
        public bool Equals(CarParkModel x, CarParkModel y)
        {
            return x.CarParkCode == y.CarParkCode;
        }

        public int GetHashCode(CarParkModel obj)
        {
            return EqualityComparer<object>.Default.GetHashCode(obj.CarParkCode);
        }
    }
}
