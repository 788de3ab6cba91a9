/*
 * Static helpers over System.Math, sharing one System.Random.
 */
namespace Telretor {

	public static class Math {

		static System.Random random = new System.Random();

		public static int Max(int a, int b) {
			return System.Math.Max(a, b);
		}
		public static double Max(double a, double b) {
			return System.Math.Max(a, b);
		}
		public static int Random(int min, int max) {
			// max is inclusive because Next excludes its upper bound: Random(1, 6) can return 6.
			return random.Next(min, max + 1);
		}
		public static float Random(double min, double max) {
			// Spans [min, max), since NextDouble stays below 1; only float rounding can reach max.
			return (float)(min + random.NextDouble() * (max - min));
		}
		public static bool Probably(int percent) {
			// Next(100) yields 0 to 99: percent 30 is true 30 times in 100, 0 never, 100 always.
			return random.Next(100) < percent;
		}
		public static double Range(double value, double min, double max) {
			// Clamps: Range(12, 0, 10) gives 10.
			return value < min ? min : value > max ? max : value;
		}
		public static double Abs(double value) {
			return System.Math.Abs(value);
		}
		public static double Deg2Rad(double degrees) {
			return degrees * System.Math.PI / 180;
		}
		public static double Rad2Deg(double radians) {
			return radians * 180 / System.Math.PI;
		}
		public static double Atan2(double y, double x) {
			return System.Math.Atan2(y, x);
		}
		public static double Cos(double radians) {
			return System.Math.Cos(radians);
		}
		public static double Sin(double radians) {
			return System.Math.Sin(radians);
		}
	}
}
