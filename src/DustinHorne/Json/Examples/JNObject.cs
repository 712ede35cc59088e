using UnityEngine;           // To be able to use MonoBehaviour
using System.Collections;    // To be able to use ICollections
using DustinHorne.Json;
using DustinHorne.Json.Examples;

namespace DustinHorne.Json.Examples
    {public enum JNObjectType {BaseClass,SubClass}; }
