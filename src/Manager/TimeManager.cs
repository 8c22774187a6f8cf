/*
 * Keeps a game clock in whole game minutes plus a fractional part. It advances one minute per unit
 * of accumulated time step and fires hour, day, month and year ticks on the current GameStateGame
 * at each boundary. The calendar has 5 minutes per hour, 24 hours per day, 30 days per month and 4
 * months per year. Static helpers turn a minute count into calendar fields and display strings.
 */
using UnityEngine;
using Valvara.Util;

namespace Valvara.Manager
{
	public class TimeManager:TransientSingleton<TimeManager>
	{
		public static readonly int oneHourMin=5;
		public static readonly int oneDayHour=24;
		public static readonly int oneMonthDay=30;
		public static readonly int oneYearMonth=4;

		/// <summary>
		/// One day is 5 × 24 = 120 minutes, a month is 3600 and a year is 14400.
		/// </summary>
		public static int OneDayMin{
			get{
				return oneHourMin * oneDayHour;
			}
		}
		public static int OneMonthMin{
			get{
				return oneMonthDay * oneHourMin * oneDayHour;
			}
		}
		public static int OneYearMin{
			get{
				return oneYearMonth * oneMonthDay * oneHourMin * oneDayHour;
			}
		}

		float minTime;
		int gameTime;

		public void Init(){
			minTime = 0;
			// A new clock starts at minute 40, which is hour 8 of day 1.
			gameTime=40;
		}

		public void SetGameTime(int time,int day){
			this.gameTime = time;
		}

		public void Update(float timeStep){
			minTime += timeStep;
			// The check is strictly greater than 1, and at most one minute is added per call. The
			// fractional remainder stays in minTime.
			if(minTime>1)
			{
				minTime %= 1;
				gameTime++;
				// Boundary ticks fire before TickMin, so at minute 120 TickHour and TickDay run
				// first.
				if (gameTime % oneHourMin == 0) {
					((GameStateGame)Singleton<GameManager>.Instance.GetCurrentGameState()).TickHour();
				}
				if (gameTime % OneDayMin == 0) {
					((GameStateGame)Singleton<GameManager>.Instance.GetCurrentGameState()).TickDay();
				}
				if (gameTime % OneMonthMin == 0) {
					((GameStateGame)Singleton<GameManager>.Instance.GetCurrentGameState()).TickMonth();
				}
				if (gameTime % OneYearMin == 0) {
					((GameStateGame)Singleton<GameManager>.Instance.GetCurrentGameState()).TickYear();
				}
				((GameStateGame)Singleton<GameManager>.Instance.GetCurrentGameState()).TickMin();
			}
		}


		public float CurTimeOfDay(){
			// Gives the fraction of the current day in [0,1). At gameTime 60 with no remainder
			// this is 60 % 120 / 120 = 0.5.
			return (gameTime+minTime) % OneDayMin/ OneDayMin;
		}



		public int GameTime{
			get{ 
				return gameTime;
			}
		}


		public static int Min2Hour(int min){
			// Hour of day from 0 to 23. For minute 250, 250 % 120 = 10 and 10 / 5 = 2.
			return min % OneDayMin / oneHourMin;
		}
		public int CurHour(){
			return Min2Hour(gameTime);
		}
		public static int Min2Day(int min){
			// Day and month are 1-based. For minute 3725, 3725 % 3600 = 125 and 125 / 120 = 1, so
			// day 2.
			return min % OneMonthMin / OneDayMin+1;
		}
		public int CurDay(){
			return Min2Day(gameTime);
		}
		public static int Min2Month(int min){
			return min % OneYearMin / OneMonthMin+1;
		}
		public int CurMonth(){
			return Min2Month(gameTime);
		}
		public static int Min2Year(int min){
			return min / OneYearMin+1;
		}
		public int CurYear(){
			return Min2Year(gameTime);
		}



		public override string ToString(){
			return Date2String(gameTime);
		}

		public static string Date2String(int min){
			// Fills the localized Time pattern with the localized month name, looked up by keys
			// like 2m, and the day number.
			return StringList.Get ("Time", StringList.Get (Min2Month (min).ToString () + "m"), Min2Day (min));
		}
		public static string Date2StringShort(int min){
			// Splits min into 60-minute hours and the minutes left over, so 125 gives 02:05.
			int minute = min % 60;
			int hour = min / 60 % 60;

			return string.Format ("{0:00}:{1:00}", hour, minute);
		}

		public static string Date2String2(int min){
			int minute = min % 60;
			int hour = min / 60 % 60;
			int day = min / 3600 % 60;
			return string.Format ("{0:00}:{1:00}:{2:00}", day, hour, minute);
		}
		public string ToDateString(){
			int minute = gameTime / 60 % 60;
			int hour = gameTime / 3600 % 60;
			return string.Format ("{0:00}H {1:00}M", hour, minute);
		}

		public void NewGame(){

		}
		public bool TimeOn(int homeLv,GameTime time){
			// Returns true only for a non-null time whose year or month is not zero.
			if (time == null)
				return false;
			
			if (time.year == 0 && time.month == 0)
				return false;
			
			return true;

		}

		public void Serialize(System.Xml.XmlElement rootData){
			Scribe.SerializeFloat (rootData, "minTime", ref minTime,0);
			Scribe.SerializeInt (rootData, "gameTime", ref gameTime, 0);
		}

	}
}
