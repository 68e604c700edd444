/*
 * Declares an empty class, after turning off two compiler warnings.
 */
#pragma warning disable 169
#pragma warning disable 414
public class GoogleAnalyticsiOSV3
{
}
