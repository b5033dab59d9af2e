/*
 * Keeps integer and boolean preferences in memory in front of PlayerPrefs: reads load a key once,
 * writes update the cache and mark the key, and Flush copies the marked keys out.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public static class Prefs {

    private static Dictionary<string, bool> _bools = new Dictionary<string, bool>();
    private static Dictionary<string, int> _ints = new Dictionary<string, int>();
    private static List<string> _updated_keys = new List<string>();
    private static bool m_PendingSave = false;

    /// <summary>
    /// On a miss the stored value, or defaultValue if the key is absent, is cached, so later calls
    /// ignore defaultValue; e.g. Get("x", 5) then Get("x", 9) both return 5 when "x" was never
    /// stored.
    /// </summary>
    public static int Get( string name, int defaultValue ) {
        if(!_ints.ContainsKey(name)) {
            _ints[name] = PlayerPrefs.GetInt( name, defaultValue );
        }
        return _ints[name];
    }

    public static void Set( string name, int value ) {
        AddKey( name );
        _ints[name] = value;
        m_PendingSave = true;
    }

    public static void SetAndFlush( string name, int value ) {
        AddKey( name );
        _ints[name] = value;
        m_PendingSave = true;
        Prefs.Flush();
    }

    /// <summary>
    /// Any stored int other than 1 reads as false, and the result is cached just as in the int
    /// getter.
    /// </summary>
    public static bool Get( string name, bool defaultValue ) {
        if(!_bools.ContainsKey(name)) {
            if (PlayerPrefs.HasKey(name))
                _bools[name] = (PlayerPrefs.GetInt( name ) == 1);
            else
                _bools[name] = defaultValue;
        }
        return _bools[name];
    }
    
    public static void Set( string name, bool value ) {
        AddKey( name );
        _bools[name] = value;
        m_PendingSave = true;
    }

    public static void SetAndFlush( string name, bool value ) {
        AddKey( name );
        _bools[name] = value;
        m_PendingSave = true;
        Prefs.Flush();
    }

    private static void AddKey( string key ) {
        if(!_updated_keys.Contains(key)) {
            _updated_keys.Add(key);
        }
    }

    /// <summary>
    /// Also deletes every PlayerPrefs key, not only those set through this class.
    /// </summary>
    public static void Clear() {
        _updated_keys.Clear();
        _ints.Clear();
        _bools.Clear();
        PlayerPrefs.DeleteAll();
    }

    public static void Flush() {
        if (m_PendingSave) {
            // Each marked key is written from whichever cache holds it; a key in both caches ends
            // up with the bool value, since that write comes second.
            foreach(string key in _updated_keys) {
                if (_ints.ContainsKey(key)) {
                    PlayerPrefs.SetInt(key, _ints[key]);
                }
                if(_bools.ContainsKey(key)) {
                    PlayerPrefs.SetInt(key, _bools[key] ? 1 : 0);
                }
            }
            _updated_keys.Clear();
        }
    }
}
