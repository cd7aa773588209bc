/*
 * Bit flags for four slots, so S1 | S3 gives 5; None is 0.
 */
using System;

[Flags]
public enum NodeSlotEnum
{
    None = 0,
    S1 = 1,
    S2 = 2,
    S3 = 4,
    S4 = 8,
}
