/*
 * Validators are kept in a lazily created single registry keyed by the exact type each one
 * handles, and IsValid looks up the object's runtime type and dispatches to that validator. The
 * typed base rejects other types and casts before calling its own check, so Register must run
 * before any lookup.
 */
using System;
using System.Collections.Generic;

public class GarnotiaValidatorRegistry {
    private static GarnotiaValidatorRegistry _instance = null;

    protected Dictionary<Type, GarnotiaValidator> _registry;
    protected GarnotiaValidatorRegistry() {
        _registry = new Dictionary<Type, GarnotiaValidator>();
    }

    public static GarnotiaValidatorRegistry Instance {
        get {
            if(_instance == null) {
                _instance = new GarnotiaValidatorRegistry();
            }
            return _instance;
        }
    }

    public static void Register(GarnotiaValidator validator) {
        var key = validator.IsFor;
        // Indexer assignment means a later validator for the same type replaces the earlier one.
        Instance._registry[key] = validator;
    }

    public GarnotiaValidator this[System.Type type] {
        get { return _registry[type]; }
    }
}

public abstract class GarnotiaValidator {
    protected GarnotiaValidator() { }

    protected abstract bool _isValid(object obj);

    public static bool IsValid(object obj) {
        // An unregistered type makes the dictionary throw KeyNotFoundException, and a null obj
        // throws on GetType.
        var validator = GarnotiaValidatorRegistry.Instance[obj.GetType()];
        return validator._isValid(obj);
    }

    public abstract Type IsFor { get; }
}

public abstract class GarnotiaTypedValidator<T> : GarnotiaValidator {
    protected GarnotiaTypedValidator() { }

    protected sealed override bool _isValid(object obj) {
        // Exact type match, so an instance of a subclass of T returns false.
        if(obj.GetType() != typeof(T)) {
            return false;
        }
        var typedObj = (T)obj;
        return _isValid(typedObj);
    }

    protected abstract bool _isValid(T typedObj);

    public override Type IsFor {
        get { return typeof(T); }
    }
}
