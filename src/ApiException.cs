/*
 * Sealed exception type that adds nothing beyond what Exception itself provides.
 */
using System;

sealed class ApiException : Exception
{
}
