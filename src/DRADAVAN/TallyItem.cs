/*
 * Accumulates a total time span and an entry count, starting by default from a zero span and a
 * count of 1.
 */
using System;


namespace DRADAVAN
{
    public class TallyItem
    {
        #region Private Variables
        private TimeSpan m_TimeSpan;
        private int m_Count;
        #endregion

        #region Public Properties
        public TimeSpan Span { get { return m_TimeSpan; } set { m_TimeSpan = value; } }
        public int Count { get { return m_Count; } set { m_Count = value; } }
        #endregion

        #region Constructors
        public TallyItem(TimeSpan theTimespan = new TimeSpan(), int theCount = 1)
        {
            m_TimeSpan = theTimespan;
            m_Count = theCount;
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Adds the other item's span but raises Count by one, whatever its Count. For example, 2 h
        /// plus 30 min with count 5 gives "Span=2.5, Count=2".
        /// </summary>
        public void Add(TallyItem theTallyItem)
        {
            m_TimeSpan += theTallyItem.m_TimeSpan;
            ++m_Count;
        }
        public override string ToString()
        {
            string theTallyString = string.Format("Span={0}, Count={1}", m_TimeSpan.TotalHours, m_Count);
            return theTallyString;
        }
        #endregion
    }
}
