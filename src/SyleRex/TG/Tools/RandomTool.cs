/*
 * Wraps one shared System.Random, created when the class loads, so every caller draws floats,
 * doubles and integers from a single sequence.
 */
using System;

namespace SyleRex.TG.Tools
{
	public static class RandomTool
	{
		private static readonly Random random = new Random();

		public static float Float()
		{
			return (float)random.NextDouble();
		}

		public static double Double()
		{
			return random.NextDouble();
		}

		public static int Integer()
		{
			return random.Next();
		}

		public static int Integer(int maxValue)
		{
			return random.Next(maxValue);
		}

		/// <summary>
		/// min is inclusive and max exclusive; min greater than max throws.
		/// </summary>
		public static int IntRange(int min, int max)
		{
			return random.Next(min, max);
		}
	}
}
