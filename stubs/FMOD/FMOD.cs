// Stand-in for FMOD Studio (FMOD, FMOD.Studio) and its Unity glue (FMODUnity): no sound. Each
// event instance keeps its path, whether it plays, the object it follows and its parameter values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FMOD
{
    public enum RESULT { OK, ERR_EVENT_NOTFOUND, ERR_INVALID_PARAM }
}

namespace FMOD.Studio
{
    public enum STOP_MODE { ALLOWFADEOUT, IMMEDIATE }

    public struct PARAMETER_ID
    {
        public int value;
    }

    public struct PARAMETER_DESCRIPTION
    {
        public string name;
        public PARAMETER_ID id;
    }

    public sealed class EventDescription
    {
        public readonly string path;
        internal readonly List<string> parameters = new List<string>();

        internal EventDescription(string path) { this.path = path; }

        /// <summary>Gives each parameter name of the event its own id.</summary>
        public RESULT getParameterDescriptionByName(string name, out PARAMETER_DESCRIPTION parameter)
        {
            if (!parameters.Contains(name)) parameters.Add(name);
            parameter = new PARAMETER_DESCRIPTION { name = name, id = new PARAMETER_ID { value = parameters.IndexOf(name) } };
            return RESULT.OK;
        }
    }

    public sealed class EventInstance
    {
        public readonly EventDescription description;
        public bool playing;
        public int starts;
        public Transform follows;
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        internal EventInstance(EventDescription description) { this.description = description; }

        /// <summary>Starts the event, or starts it again from the beginning.</summary>
        public RESULT start()
        {
            playing = true;
            starts++;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            playing = false;
            return RESULT.OK;
        }

        /// <summary>The instance goes once it has stopped; the host no longer lists it.</summary>
        public RESULT release()
        {
            FMODUnity.RuntimeManager.instances.Remove(this);
            return RESULT.OK;
        }

        public RESULT setParameterByID(PARAMETER_ID id, float value)
        {
            if (id.value < 0 || id.value >= description.parameters.Count) return RESULT.ERR_INVALID_PARAM;
            parameters[description.parameters[id.value]] = value;
            return RESULT.OK;
        }

        public override string ToString() =>
            $"{description.path} {(playing ? "playing" : "stopped")} (started {starts}x)" + (follows == null ? "" : " on " + follows.name) +
            string.Concat(parameters.Select(p => $" {p.Key}={p.Value}"));
    }
}

namespace FMODUnity
{
    using FMOD.Studio;

    public static class RuntimeManager
    {
        static readonly Dictionary<string, EventDescription> descriptions = new Dictionary<string, EventDescription>();

        /// <summary>Every instance made and not yet released, for the host's show.</summary>
        public static readonly List<EventInstance> instances = new List<EventInstance>();

        public static EventDescription GetEventDescription(string path)
        {
            if (!descriptions.TryGetValue(path, out EventDescription d)) descriptions[path] = d = new EventDescription(path);
            return d;
        }

        public static EventInstance CreateInstance(string path)
        {
            var instance = new EventInstance(GetEventDescription(path));
            instances.Add(instance);
            return instance;
        }

        public static void AttachInstanceToGameObject(EventInstance instance, Transform transform, Rigidbody rigidBody) => instance.follows = transform;
    }
}
