/*
 * Implements ICache over a Microsoft.Extensions.Caching.Memory store plus a side map from request
 * type to keys. Set records each key under its CacheObject's Type before storing it, so that
 * InvalidateCachedType can evict every entry tied to a type. TryGetValue and Remove go straight to
 * the store.
 */
using CALNOREN.JsonService.Client.Interfaces;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALNOREN.JsonService.Client
{
  public sealed class MemoryCache : ICache
  {
    private IMemoryCache _cache;
    /// <summary>
    /// Keys are removed from these lists only during invalidation; plain Remove or expiry leaves
    /// them in place until then.
    /// </summary>
    private Dictionary<Type, List<object>> _cachedTypes;

    public MemoryCache()
    {
      InitializeCache();
    }

    private void InitializeCache()
    {
      _cachedTypes = new Dictionary<Type, List<object>>();
      _cache = new Microsoft.Extensions.Caching.Memory.MemoryCache(new MemoryCacheOptions());
    }

    public void Remove(object key)
    {
      _cache.Remove(key);
    }

    /// <summary>
    /// Replaces both the store and the type map with new empty ones.
    /// </summary>
    public void RemoveAll()
    {
      InitializeCache();
    }

    public void InvalidateCachedTypes(List<Type> types)
    {
      foreach (var type in types)
      {
        InvalidateCachedType(type);
      }
    }

    public void InvalidateCachedType(Type type)
    {
      if (_cachedTypes.TryGetValue(type, out List<object> list))
      {
        // Iterates over a copy because expired keys are removed from list inside the loop; live
        // keys are evicted from the store, and the type's entry is then dropped.
        foreach (var key in list.ToArray())
        {
          if (!_cache.TryGetValue(key, out object val))
          {
            list.Remove(key);
          }
          else
          {
            _cache.Remove(key);
          }
        }

        _cachedTypes.Remove(type);
      }
    }

    public void Set<T>(object key, CacheObject<T> value, DateTimeOffset expirey)
    {
      if (!_cachedTypes.ContainsKey(value.Type))
      {
        _cachedTypes.Add(value.Type, new List<object>());
      }

      if (!_cachedTypes[value.Type].Contains(key))
      {
        _cachedTypes[value.Type].Add(key);
      }

      // The DateTimeOffset overload sets an absolute expiry.
      _cache.Set(key, value, expirey);
    }

    public bool TryGetValue<T>(object key, out CacheObject<T> value)
    {
      return _cache.TryGetValue<CacheObject<T>>(key, out value);
    }

  }
}
