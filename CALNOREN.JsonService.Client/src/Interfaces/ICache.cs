/*
 * Cache used by JsonServiceClient; entries carry an absolute expiry and can be removed by key, by
 * request type, or all together.
 */
using System;
using System.Collections.Generic;

namespace CALNOREN.JsonService.Client.Interfaces
{
  public interface ICache
  {
    bool TryGetValue<T>(object key, out CacheObject<T> value);
    void Set<T>(object key, CacheObject<T> value, DateTimeOffset expirey);
    void Remove(object key);
    void InvalidateCachedTypes(List<Type> types);
    void InvalidateCachedType(Type type);
    void RemoveAll();
  }
}
