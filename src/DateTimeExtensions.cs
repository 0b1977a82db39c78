/*
 * Formats DateTime values with one en-GB culture, built once in the static constructor, in
 * general, short-date ("d") and long-date ("D") forms; short dates come out in day/month/year
 * order.
 */
using System;
using System.Globalization;

public static class DateTimeExtensions
{
	static CultureInfo enGB;

	static DateTimeExtensions()
	{
		enGB = new CultureInfo ("en-GB");
	}

	public static string ToStringEnglishGB(this DateTime dateTime)
	{
		return dateTime.ToString (enGB);
	}

	public static string ToShortDateStringEnglishGB(this DateTime dateTime)
	{
		return dateTime.ToString ("d", enGB);
	}

	public static string ToLongDateStringEnglishGB(this DateTime dateTime)
	{
		return dateTime.ToString ("D", enGB);
	}
}
