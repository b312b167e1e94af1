/*
 * Turns strings of decimal digits into another digit string and back, and does the same for ints
 * and floats through their string form. Encrypt computes a check digit by a table walk over the
 * digits, shifts each digit by it through a substitution sequence and appends the check digit.
 * Decrypt reads that last digit as the key, reverses the substitution and recomputes the check
 * digit to accept or reject the result. Characters that are not digits, such as '-' and '.', pass
 * through unchanged, and a rejected Decrypt yields "0".
 */
using UnityEngine;
using System.Text;
using System;

public class EncryptionManager
{
    private static EncryptionManager m_instance = new EncryptionManager();
    public static EncryptionManager Instance
    {
        get { return EncryptionManager.m_instance; }
    }


    // x = checksum[#]
    // y = encryptSequence[z]
    // z = # + x
    private int[][] m_checksum = new int[][]
        {
              new int[]{0,2,3,4,5,6,7,8,9,1}
            , new int[]{2,0,4,1,7,9,5,3,8,6}
            , new int[]{3,7,0,5,2,8,1,6,4,9}
            , new int[]{4,1,8,0,6,3,9,2,7,5}
            , new int[]{5,6,2,9,0,7,4,1,3,8}
            , new int[]{6,9,7,3,1,0,8,5,2,4}
            , new int[]{7,5,1,8,4,2,0,9,6,3}
            , new int[]{8,4,6,2,9,5,3,0,1,7}
            , new int[]{9,8,5,7,3,1,6,4,0,2}
            , new int[]{1,3,9,6,8,4,2,7,5,0}
        };
    /// <summary>
    /// m_decryptSequence is the inverse of this sequence (m_decryptSequence[m_encryptSequence[i]]
    /// == i for every i). Decrypt depends on that, so a change to one needs the matching change to
    /// the other.
    /// </summary>
    private int[] m_encryptSequence = new int[] { 2, 7, 5, 9, 0, 3, 1, 8, 4, 6 };

    private int[] m_decryptSequence = new int[] { 4, 6, 0, 5, 8, 2, 9, 1, 7, 3 };

    private EncryptionManager()
    {
        Awake();
    }

    public void Awake()
    {
    }

    /// <summary>
    /// Starts with x at 0 and, for each digit d, replaces x with m_checksum[d][x]. Non-digits are
    /// skipped, so "-12" and "12" give the same result, and an empty string gives 0.
    /// </summary>
    private int GetCheckDigit(string numberSequence)
    {
        int x = 0, number = 0;

        for (int i = 0; i < numberSequence.Length; i++)
        {
            Char number_char = numberSequence[i];
            if (Char.IsDigit(number_char))
            {
                number = (int)Char.GetNumericValue(number_char);
                x = m_checksum[number][x];
            }
        }

        return x;
    }

    public string Encrypt(string numberSequence, bool isFloat = false)
    {
        int x = GetCheckDigit(numberSequence);
        // For floats the check digit is kept non-zero, because the result is parsed back into a
        // float, and a trailing zero after a decimal point would be lost.
        if (isFloat && x == 0)
            x += 1;
        bool isPrefix = true;

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < numberSequence.Length; i++)
        {
            Char number_char = numberSequence[i];
            if (Char.IsDigit(number_char))
            {
                int z = (int)Char.GetNumericValue(number_char);
                // Shifts the digit with a wrap at 10; digit 7 with x 5 gives 12, which wraps to 2.
                z += x;

                if (z >= m_encryptSequence.GetLength(0))
                    z -= m_encryptSequence.GetLength(0);

                // Applies only to the first digit. If that digit would encode to 0, both the check
                // digit and this index move up by one, so the output has no leading zero for a
                // numeric conversion to drop. Every later digit then uses the raised check digit.
                if (isPrefix == true && m_encryptSequence[z].ToString() == "0")
                {
                    x += 1;
                    if (x >= m_encryptSequence.GetLength(0))
                        x -= m_encryptSequence.GetLength(0);

                    z += 1;
                    if (z >= m_encryptSequence.GetLength(0))
                        z -= m_encryptSequence.GetLength(0);
                }

                sb.Append(m_encryptSequence[z].ToString());
                isPrefix = false;
            }
            else
            {
                sb.Append(number_char);
            }
        }

        // This trailing digit is what Decrypt reads as its key.
        sb.Append(x.ToString());
        return sb.ToString();
    }

    public string Decrypt(string numberSequence, bool isFloat = false)
    {
        if (String.IsNullOrEmpty(numberSequence))
            return string.Empty;

        int lastIndex = numberSequence.Length - 1;
        int x = (int)Char.GetNumericValue(numberSequence[lastIndex]);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < lastIndex; i++)
        {
            Char number_char = numberSequence[i];
            if (Char.IsDigit(number_char))
            {
                int number = (int)Char.GetNumericValue(number_char);
                int decrypt = m_decryptSequence[number];
                // Undoes the shift with a wrap; index 1 with x 6 gives -5, which wraps to 5.
                decrypt -= x;
                if (decrypt < 0)
                    decrypt += m_decryptSequence.GetLength(0);

                sb.Append(decrypt.ToString());
            }
            else
            {
                sb.Append(number_char);
            }
        }

        int recalculatedCheckSum = GetCheckDigit(sb.ToString());
        // A mismatch is still valid input when Encrypt raised the check digit for a leading zero
        // or for a float.
        if (recalculatedCheckSum != x)
        {
            // This is a float whose check digit was only bumped from 0 to 1.
            if (isFloat && recalculatedCheckSum == 0 && x == 1)
                return sb.ToString();
            else if (isFloat && recalculatedCheckSum == 0 && x == 2)
                recalculatedCheckSum++;

            // Accepts a key one above the recalculated value (9 wraps to 0) only if the first
            // digit, encoded with the recalculated value, really would have produced 0. Any other
            // mismatch is rejected with "0".
            if (((recalculatedCheckSum + 1) >= m_encryptSequence.GetLength(0) ? 0 : (recalculatedCheckSum + 1)) == x)
            {
                for (int i = 0; i < sb.ToString().Length; i++)
                {
                    Char number_char = sb.ToString()[i];
                    if (number_char != '-' && number_char != '.')
                    {
                        int number = (int)Char.GetNumericValue(number_char);
                        number += recalculatedCheckSum;
                        if (number >= m_encryptSequence.GetLength(0))
                            number -= m_encryptSequence.GetLength(0);

                        if (m_encryptSequence[number].ToString() != "0")
                            return "0";
                        else
                            break;
                    }
                }
            }
            else
                return "0";
        }

        return sb.ToString();
    }

    public int Encrypt(int number)
    {
        // The encrypted string has one more digit, so it is about ten times the input. If it
        // exceeds the Int32 range, Convert.ToInt32 throws OverflowException.
        return Convert.ToInt32(Encrypt(number.ToString()));
    }

    public float Encrypt(float number)
    {
        // Truncates to four decimals before conversion; 1.23456 becomes 1.2345.
        number = Mathf.Floor(number * 10000) / 10000;
        return Convert.ToSingle(Encrypt(number.ToString(), true));
    }

    public int Decrypt(int number)
    {
        return Convert.ToInt32(Decrypt(number.ToString()));
    }

    public float Decrypt(float number)
    {
        return Convert.ToSingle(Decrypt(number.ToString(), true));
    }
}
