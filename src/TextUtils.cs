/*
 * Counts and splits integers into decimal digits for drawing numbers as images, with the character
 * cell size given as fractions of the screen.
 */
using UnityEngine;

public class TextUtils
{
    public static float characterWidthPercent = 0.042f;
    public static float characterHeightPercent = 0.068f;

    public static int GetNumberOfCharacter(int number)
    {
        int numChars = 1;
        float numFloat = number;
        // Divides by ten until the value drops below one: 345 gives 34.5, 3.45, then 0.345, so 3
        // digits; zero gives 1.
        while ((numFloat = numFloat / 10.0f) >= 1.0f)
        {
            numChars++;
        }

        return numChars;
    }

    public static float GetNumberWidth(int number)
    {
        return TextUtils.GetNumberOfCharacter(number) * TextUtils.characterWidthPercent;
    }

    public static int[] GetDigits(int number)
    {
        int numTracker = number;
        int length = TextUtils.GetNumberOfCharacter(number);
        int[] digits = new int[length];
        // Fills from the last slot so the most significant digit lands in slot 0: 345 gives [3, 4,
        // 5].
        int digitIndex = length - 1;

        if (numTracker > 0)
        {
            for (; numTracker > 0; numTracker /= 10)
            {
                int currDigit = numTracker % 10;
                digits[digitIndex--] = currDigit;
            }
        }
        else
        {
            digits[0] = 0; // If number is 0, then it must be the first one.
        }

        return digits;
    }
}
