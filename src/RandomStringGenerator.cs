/*
 * Builds random strings by picking characters, repeats allowed, from the alphabet given at
 * construction, using one Random per instance.
 */
using System;

internal sealed class RandomStringGenerator
{
    private char[] chars;
    private Random random = new Random();

    public RandomStringGenerator(string str)
    {
        this.chars = new char[str.Length];
        for (int i = 0; i < str.Length; i++)
        {
            this.chars[i] = str[i];
        }
    }

    public string GenerateRandomString(int? length)
    {
        // A null or non-positive length falls back to 6, so both null and -3 yield six characters.
        if ((length == null) || (length.Value <= 0))
        {
            length = 6;
        }
        char[] chArray = new char[length.Value];
        for (int i = 0; i < length.Value; i++)
        {
            chArray[i] = this.chars[this.random.Next(this.chars.Length)];
        }
        return new string(chArray);
    }
}
