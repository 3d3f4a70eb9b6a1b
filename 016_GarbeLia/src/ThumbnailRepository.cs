/*
 * Forwards store and sync thumbnail URL lookups to a ThumbnailServiceWrapper created once per
 * instance, returning its results unchanged.
 */
using System;
using GarbeLia.Two.Business;
using Info.GarbeLia.Sync;

internal sealed class ThumbnailRepository : IThumbnailRepository
{
  private ThumbnailServiceWrapper thumbnailService = null;

  public ThumbnailRepository()
  {
    // The field starts null, so every new instance builds its own wrapper.
    if ((thumbnailService == null))
    {
      thumbnailService = new ThumbnailServiceWrapper();
    }
  }

  public String GetStoreThumbnailUrl(String id, int size)
  {
    var url = thumbnailService.getStoreThumbnailURL(id, size);
    return url;
  }

  public String GetSyncThumbnailUrl(String id, String key)
  {
    return thumbnailService.getSyncThumbnailURL(id, key);
  }
}
