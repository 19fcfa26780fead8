/*
 * Thrown by SetItemToSlot, with a fixed message, when every inventory slot is taken.
 */
using System;

public class NotEnoughEmptySlotsException : Exception
{
    public NotEnoughEmptySlotsException() : base("No empty inventory slot")
    {
    }
}
