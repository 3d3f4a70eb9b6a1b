namespace Info.GarbeLia.Sync
{
    /// <summary>
    /// Callback that receives a result and the IDs of books whose reserved delivery has started.
    /// </summary>
    public delegate void DelegateOnSyncStartReservationBooksDelivery(int result, int[] deliveryStartBooks);
}
