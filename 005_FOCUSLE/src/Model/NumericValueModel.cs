/*
 * Holds an integer that steps by one within inclusive bounds and reports each step, or each
 * refused step, through events.
 */
using System;

namespace FOCUSLE.Model
{
    public class NumericValueModel
    {
        private int _value;
        private int _minimum_value;
        private int _maximum_value;
        public int Value { get => _value; }

        public event Action<int> ValueChanged;

        public event Action<int> ValueExceeded;

        /// <summary>
        /// The initial value is stored as given, without being checked against the bounds.
        /// </summary>
        public NumericValueModel(int initialValue, int min_value, int max_value)
        {
            _value = initialValue;
            _minimum_value = min_value;
            _maximum_value = max_value;
        }

        public void Increment()
        {
            if(_value < _maximum_value)
            {
                _value++;
                ValueChanged?.Invoke(_value);
            }
            else
            {
                // At the bound the value stays put and ValueExceeded reports it; with bounds 0 to
                // 10 and value 10, Increment raises ValueExceeded(10) and not ValueChanged.
                ValueExceeded?.Invoke(_value);
            }
        }

        public void Decrement()
        {
            if (_value > _minimum_value)
            {
                _value--;
                ValueChanged?.Invoke(_value);
            }
            else
            {
                ValueExceeded?.Invoke(_value);
            }
        }

    }
}
