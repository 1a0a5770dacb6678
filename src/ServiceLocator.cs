using System;
using System.Collections.Generic;

/// <summary>
/// Global registry of shared services, one per type, keyed by the type it is registered under.
/// </summary>
public class ServiceLocator
{
    private static ServiceLocator _instance;
    public static ServiceLocator Instance => _instance ??= new ServiceLocator();

    private Dictionary<Type, object> _services = new Dictionary<Type, object>();

    public void LoadService<T>(T service)
    {
        _services[typeof(T)] = service;
    }

    public T GetService<T>()
    {
        return (T)_services[typeof(T)];
    }

    public void ClearServices()
    {
        _services.Clear();
    }
}
