/*
 * Year and month pair in which AddMonth rolls the last month over to month 1 of the next year.
 */
namespace Valvara.Util
{
    public class GameTime
    {
        public GameTime()
        {

        }

        public GameTime(int year, int month)
        {
            this.year = year;
            this.month = month;
        }

        public int year;
        public int month;

        /// <summary>
        /// 递增1月
        /// </summary>
        public void AddMonth()
        {
            this.month++;
            // Only an increment that reaches exactly 13 wraps, so months are expected in 1..12.
            // For example, year 3 month 12 becomes year 4 month 1.
            if (this.month == 13)
            {
                this.month = 1;
                this.year++;
            }
        }
    }
}
