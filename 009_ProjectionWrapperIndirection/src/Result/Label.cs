/*
 * Holds a name and value string pair, plus an EnumCategory enum whose members fall into two
 * groups, numbered 1 and 2 and 101 to 103. The constructor and Default leave both strings as ""
 * rather than null. Clone returns a new Label and op_Assign overwrites this one, copying both
 * string references, which leaves the copy independent because strings are immutable.
 */
using System;


namespace Projection.WrapperIndirection.Result
{
    public partial class Label : IDisposable
    {
        public enum EnumCategory
        {
            TrajectoryLeft = 1,
            TrajectoryRight = 2,
            Left = 101,
            Center = 102,
            Right = 103,
        }

        string m_name = default;
        string m_value = default;

        public string Name { set { m_name = value; } get { return m_name; } }
        public string Value { set { m_value = value; } get { return m_value; } }

        public Label()
        {
            m_name = null;
            m_value = null;
            Default();
        }

        public Label op_Assign(Label origin)
        {
            Update(origin);
            return this;
        }

        /// <summary>
        /// Fills gaps only: turns a null stored through a setter back into "" and keeps any
        /// non-empty value.
        /// </summary>
        public void Default()
        {
            if (string.IsNullOrEmpty(m_name)) m_name = "";
            if (string.IsNullOrEmpty(m_value)) m_value = "";
        }

        public Label Clone()
        {
            Label label = new Label();

            // Overwrites the empty strings set by the new Label's constructor.
            label.m_name = m_name;
            label.m_value = m_value;

            return label;
        }

        void Update(Label origin)
        {
            this.m_name = origin.m_name;
            this.m_value = origin.m_value;
        }

        protected virtual void Dispose(bool Dispose)
        {
            if (!Dispose)
            {
                try
                {
                }
                finally
                {
                }
            }
        }

        // Only public Dispose() member to force all the down chain from a destructor
        public void Dispose()
        {
            Dispose(true);
            // Tell the GC that we have done disposing our data already
            GC.SuppressFinalize(this);
        }
    }
}
