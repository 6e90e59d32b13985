/*
 * Plays, stops and fades Unity audio clips grouped by AudioEntity, taking clips from an
 * inspector-set table that scene AudioAgents extend with their own clips under suffixed keys.
 * Setup must run first: it creates the progress counters, builds the SourceHandler over the
 * caller's per-entity volume dictionary and merges every agent it finds. A play request comes as a
 * separator-delimited string or typed arguments, looks up the entity's properties, may swap the
 * key for a numbered progress key, then hands clips to SourceHandler, which reuses or adds
 * AudioSource components. Volume changes, fade-ins and stop fade-outs all become entries in one
 * fade list that Update advances each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
  public class SlotMachineAudioController : MonoBehaviour
  {
    [SerializeField]
    private AudioEntityHandler entityHandler;
    [SerializeField]
    private char formatSplitSeperator;
    [SerializeField]
    private char customFormatSplitSeperator = ':';

    /// <summary>
    /// Not serialized, so it stays null until Setup; the public play, stop and volume methods use
    /// that null as a not-ready check and return quietly.
    /// </summary>
    private SourceHandler sourceHandler;
    [SerializeField]
    private ProgressHandler progressHandler;

    /// <summary>
    /// Agents already merged. Its count also numbers the next agent key, and since entries are
    /// never removed the keys stay distinct.
    /// </summary>
    private List<AudioAgent> registeredAgents = new List<AudioAgent>();



    /// <summary>
    /// Exposed so callers can build request strings with the same separator.
    /// </summary>
    public char FormatSplitSeperator
    {
      get
      {
        return this.formatSplitSeperator;
      }
    }



    //SETUP
    public void Setup(Dictionary<AudioEntity, float> volumeReference)
    {
      // Progress counters are created here, so ResetEntityProgress and progress keys need Setup
      // first.
      this.progressHandler.Setup();
      this.sourceHandler = new SourceHandler();
      // The volume dictionary is kept by reference, so Global volume changes made through
      // SetVolume are written back into the caller's dictionary. It must hold an entry for every
      // entity that is played, because PlayClip and GetAudioSource index it directly.
      this.sourceHandler.Setup(this, volumeReference);
      this.CaptureAudioAgent();
    }
    //end SETUP

    //callback
    private void Update()
    {
      // Advances every active fade by Time.deltaTime. sourceHandler exists only after Setup, so
      // Setup has to be called before the first Update reaches this call.
      this.sourceHandler.UpdateLoop();
    }
    //end callback

    private void CaptureAudioAgent()
    {
      // FindObjectsOfType returns active AudioAgent objects in loaded scenes; all their clips are
      // collected first and merged in a single MergePropertieses call.
      AudioAgent[] agents = FindObjectsOfType<AudioAgent>();
      Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>> mergeParameters =
        new Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>>();

      for (int i = 0; i < agents.Length; i++)
      {
        string agentKey = this.AmmendAudioAgentMergeProperties(mergeParameters, agents[i]);
        agents[i].SetAgentId(agentKey);
      }

      this.entityHandler.MergePropertieses(mergeParameters);
    }

    private string AmmendAudioAgentMergeProperties(Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>> propertiesDictionary, AudioAgent agent)
    {
      // An agent seen before keeps its earlier key and adds nothing, so its clips are never
      // appended twice.
      if (this.registeredAgents.Contains(agent))
      {
        return agent.AgentKey;
      }

      // Keys run &*0, &*1 and so on in registration order. A clip keyed Spin on the second agent
      // becomes Spin&*1, and that suffixed key is what must be passed to PlayAudio to reach it.
      string agentKey = "&*" + this.registeredAgents.Count;
      for (int i = 0; i < agent.audioPropertieses.Length; i++)
      {
        AudioEntity e = agent.audioPropertieses[i].audioCategory;
        if (!propertiesDictionary.ContainsKey(e))
        {
          propertiesDictionary.Add(e, new List<AudioEntityHandler.EntityClipReference.ClipReference>());
        }

        propertiesDictionary[e].Add(new AudioEntityHandler.EntityClipReference.ClipReference(agent.audioPropertieses[i].key + agentKey, agent.audioPropertieses[i].clip));
      }

      this.registeredAgents.Add(agent);
      return agentKey;
    }

    //PlayAudio
    public void PlayAudio(string format)
    {
      // Fields are entity name, clip key and an optional loop flag; a third field of true forces
      // looping. Enum.Parse and bool.Parse throw on text they cannot read.
      string[] properties = format.Split(this.formatSplitSeperator);
      bool loop = false;

      if (properties.Length < 2)
      {
        Debug.LogError(string.Format("{0} : format wrong on PlayAudio: splitted strigns length mismatch", this));
      }

      if (properties.Length > 2)
      {
        loop = bool.Parse(properties[2]);
      }

      AudioEntity entity = (AudioEntity)System.Enum.Parse(typeof(AudioEntity), properties[0]);
      // The string form always picks one clip at random when a key has several, and plays it at
      // full local volume.
      this.PlayAudio(entity, properties[1], 1f, true, loop);
    }

    public void PlayAudioWithCustomFormat(string format) //Volume:1<splitSeperator>Loop:true<splitSeperator>OnlyOne:false
    {
      string[] properties = format.Split(this.formatSplitSeperator);
      bool loop = false;
      float targetVolume = 1f;
      bool onlyOne = false;

      // Fields after the second are options. A field that does not split into exactly two parts is
      // skipped, as is an unknown name, and a repeated name keeps its last value.
      if (properties.Length > 2)
      {
        for (int i = 2; i < properties.Length; i++)
        {
          string[] customProperties = properties[i].Split(this.customFormatSplitSeperator);
          if (customProperties.Length != 2)
          {
            continue;
          }

          string identifier = customProperties[0];
          string value = customProperties[1];
          switch (identifier)
          {
            case "Volume":
              // float.Parse uses the invariant culture, so the decimal separator is always a dot
              // whatever the device locale.
              targetVolume = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
              break;
            case "Loop":
              loop = bool.Parse(value);
              break;
            case "OnlyOne":
              onlyOne = bool.Parse(value);
              break;
          }
        }
      }

      AudioEntity entity = (AudioEntity)System.Enum.Parse(typeof(AudioEntity), properties[0]);
      if (onlyOne)
      {
        // The check uses the key as given; for a progress entity the sources store the key with
        // its progress suffix, so the bare key matches none of them.
        if (!this.sourceHandler.HasPlayingAudioSource(entity, properties[1]))
        {
          this.PlayAudio(entity, properties[1], targetVolume, true, loop);
        }
      }
      else
      {
        this.PlayAudio(entity, properties[1], targetVolume, true, loop);
      }
    }

    /// <summary>
    /// Order matters: an entity that disallows overlap has its playing sources told to fade out
    /// first, over fadeInTime. Those stay playing until the fade ends, so GetAudioSource hands the
    /// new clip a different source and old and new overlap during the fade.
    /// </summary>
    public void PlayAudio(AudioEntity entity, string key, float targetVolume = 1f, bool randomPlayOneIfManyExisted = false, bool overrideLoop = false)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      AudioEntityHandler.EntityProperties properties = this.entityHandler.GetProperties(entity);
      if (properties == null)
      {
        // An entity with no properties entry plays nothing.
        return;
      }

      if (!properties.allowMultiple)
      {
        this.sourceHandler.StopPlayingAudioSource(entity, properties.fadeInTime);
      }

      if (properties.hasProgress)
      {
        // Returns null when no clip key matches; GetClips then matches only clips whose key is
        // null, and the method returns below if there are none.
        key = this.progressHandler.GetProgressedKey(entity, key, this.entityHandler.GetClipKeys(entity));
      }

      AudioClip[] audioClips = this.entityHandler.GetClips(entity, key);
      if (audioClips == null || audioClips.Length == 0)
      {
        // Null means the entity has no clip reference entry; empty means no clip carries this
        // exact key.
        return;
      }

      if (randomPlayOneIfManyExisted)
      {
        // Random.Range with ints excludes the upper bound, so the index is 0 to Length - 1.
        // overrideLoop can only turn looping on, never off against properties.loop.
        this.sourceHandler.PlayClip(entity, key, targetVolume, properties.fadeInTime, audioClips[Random.Range(0, audioClips.Length)], overrideLoop || properties.loop, properties.mixerGroup);
        return;
      }

      // Each clip gets its own source: the one just started is playing, so the next GetAudioSource
      // call cannot reuse it.
      for (int i = 0; i < audioClips.Length; i++)
      {
        this.sourceHandler.PlayClip(entity, key, targetVolume, properties.fadeInTime, audioClips[i], overrideLoop || properties.loop, properties.mixerGroup);
      }
    }
    //end PlayAudio

    //StopAudio
    public void StopAudio(string requestString)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      // With one field every playing source of the entity fades out; with two, only sources
      // holding that exact key do.
      string[] properties = requestString.Split(this.formatSplitSeperator);
      AudioEntity entity = (AudioEntity)System.Enum.Parse(typeof(AudioEntity), properties[0]);

      if (properties.Length == 1)
      {
        this.sourceHandler.StopPlayingAudioSource(entity, this.entityHandler.GetProperties(entity).fadeOutTime);
        return;
      }

      this.sourceHandler.StopPlayingAudioSource(entity, this.entityHandler.GetProperties(entity).fadeOutTime, properties[1]);
    }

    public void StopAudio(AudioEntity entity)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      AudioEntityHandler.EntityProperties properties = this.entityHandler.GetProperties(entity);
      if (properties != null)
      {
        this.sourceHandler.StopPlayingAudioSource(entity, properties.fadeOutTime);
      }
    }

    public void StopAudio(AudioEntity entity, string key)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      AudioEntityHandler.EntityProperties properties = this.entityHandler.GetProperties(entity);
      if (properties != null)
      {
        this.sourceHandler.StopPlayingAudioSource(entity, this.entityHandler.GetProperties(entity).fadeOutTime, key);
      }
    }
    //end StopAudio

    public void ResetEntityProgress(AudioEntity entity)
    {

      // Sends every progress key of the entity back to its first index.
      this.progressHandler.ResetProgress(entity);
    }

    // NEW VOLUME
    public void SetVolume(AudioEntity[] targetedEntities, VolumeIdentifier volumeIdentifier, float volumeRatio, bool skipFade = false, bool unstoppable = false,
      bool useFadeInDuration = true)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      // No key is passed, so every source of each entity is affected; entities without properties
      // are dropped by GetPropertieses.
      this.sourceHandler.SetSourcesVolume(this.entityHandler.GetPropertieses(targetedEntities), volumeIdentifier, volumeRatio, skipFade: skipFade,
        unstoppable: unstoppable, useFadeInDuration: useFadeInDuration);
    }

    public void SetVolume(AudioEntity targetedEntity, VolumeIdentifier volumeIdentifier, float volumeRatio, bool skipFade = false, bool unstoppable = false,
      bool useFadeInDuration = true)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      this.sourceHandler.SetSourceVolume(this.entityHandler.GetProperties(targetedEntity), volumeIdentifier, volumeRatio, skipFade: skipFade,
        unstoppable: unstoppable, useFadeInDuration: useFadeInDuration);
    }

    public void SetVolume(AudioEntity targetedEntity, VolumeIdentifier volumeIdentifier, float volumeRatio, string key = "", bool skipFade = false,
      bool unstoppable = false, bool useFadeInDuration = true)
    {
      if (this.sourceHandler == null)
      {
        return;
      }

      // An empty key matches all sources of the entity; any other key matches only sources holding
      // it exactly.
      this.sourceHandler.SetSourceVolume(this.entityHandler.GetProperties(targetedEntity), volumeIdentifier, volumeRatio, key, skipFade, unstoppable, useFadeInDuration);
    }
    // END NEW VOLUME

    public string RegisterAudioAgent(AudioAgent agent)
    {
      Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>> mergeParameters =
        new Dictionary<AudioEntity, List<AudioEntityHandler.EntityClipReference.ClipReference>>();

      // Same merge as at Setup but for one agent. The caller receives the key; this method itself
      // does not call SetAgentId.
      string agentKey = AmmendAudioAgentMergeProperties(mergeParameters, agent);
      this.entityHandler.MergePropertieses(mergeParameters);

      return agentKey;
    }

    /// <summary>
    /// get audio clip(s) for only playing purpose
    /// </summary>
    public AudioClip[] GetAudioClips(AudioEntity entity, string key)
    {
      // Returns null for an entity with no clip reference entry and an empty array when no clip
      // has the key; no progress key is applied here.
      return this.entityHandler.GetClips(entity, key);
    }

    [System.Serializable]
    public class AudioEntityHandler
    {
      public EntityProperties[] entityPropertieses;
      public EntityClipReference[] clipReferences;



      public AudioClip[] GetClips(AudioEntity entity, string key)
      {
        EntityClipReference clipReference = this.GetClipReference(entity);
        if (clipReference == null)
        {
          return null;
        }

        List<AudioClip> clips = new List<AudioClip>();
        for (int i = 0; i < clipReference.clipReferences.Length; i++)
        {
          // Exact, case-sensitive match. Several clips may share a key, and all are returned in
          // table order.
          if (clipReference.clipReferences[i].key == key)
          {
            clips.Add(clipReference.clipReferences[i].clip);
          }
        }

        return clips.ToArray();
      }

      /// <summary>
      /// get full name of all clip keys including appended keys is also returned
      /// </summary>
      public string[] GetClipKeys(AudioEntity entity)
      {
        EntityClipReference clipReference = this.GetClipReference(entity);
        // Requires the entity to have a clip reference entry, since GetClipReference returns null
        // otherwise. The keys include agent suffixes and repeats.
        string[] clipKeys = new string[clipReference.clipReferences.Length];

        for (int i = 0; i < clipKeys.Length; i++)
        {
          clipKeys[i] = clipReference.clipReferences[i].key;
        }

        return clipKeys;
      }

      private EntityClipReference GetClipReference(AudioEntity targetedEntity)
      {
        // If the table lists an entity twice, the first entry wins.
        for (int i = 0; i < this.clipReferences.Length; i++)
        {
          if (this.clipReferences[i].entity == targetedEntity)
          {
            return this.clipReferences[i];
          }
        }

        return null;
      }

      public EntityProperties GetProperties(AudioEntity targetedEntity)
      {
        for (int i = 0; i < this.entityPropertieses.Length; i++)
        {
          if (this.entityPropertieses[i].entity == targetedEntity)
          {
            return this.entityPropertieses[i];
          }
        }

        return null;
      }

      /// <summary>
      /// Results follow the request order. An entity requested twice, or listed twice in the table,
      /// yields repeated entries, and one with no entry yields none.
      /// </summary>
      public List<EntityProperties> GetPropertieses(AudioEntity[] targetEntities)
      {
        List<EntityProperties> properties = new List<EntityProperties>();
        for (int i = 0; i < targetEntities.Length; i++)
        {
          for (int j = 0; j < this.entityPropertieses.Length; j++)
          {
            if (this.entityPropertieses[j].entity == targetEntities[i])
            {
              properties.Add(this.entityPropertieses[j]);
            }
          }
        }

        return properties;
      }

      /// <summary>
      /// Only entities that already have a clip reference entry receive clips; other entities in
      /// mergeParameters are not added. Each merged entry gets a new array with the old references
      /// first.
      /// </summary>
      public void MergePropertieses(Dictionary<AudioEntity, List<EntityClipReference.ClipReference>> mergeParameters)
      {
        for (int i = 0; i < this.clipReferences.Length; i++)
        {
          if (!mergeParameters.ContainsKey(this.clipReferences[i].entity))
          {
            continue;
          }

          List<EntityClipReference.ClipReference> mergingProperties = mergeParameters[this.clipReferences[i].entity];
          List<EntityClipReference.ClipReference> newClipReferences = new List<EntityClipReference.ClipReference>(this.clipReferences[i].clipReferences);
          newClipReferences.AddRange(mergingProperties);
          this.clipReferences[i].clipReferences = newClipReferences.ToArray();
        }
      }



      [System.Serializable]
      public class EntityProperties
      {
        public AudioEntity entity;

        public bool loop;
        /// <summary>
        /// When set, PlayAudio replaces the key with the next numbered key from ProgressHandler.
        /// </summary>
        public bool hasProgress;
        /// <summary>
        /// When false, starting a clip first fades out the entity's playing sources.
        /// </summary>
        public bool allowMultiple;

        /// <summary>
        /// Seconds. Also used for the stops that PlayAudio issues and, by default, for SetVolume
        /// fades.
        /// </summary>
        public float fadeInTime;
        public float fadeOutTime;

        /// <summary>
        /// Assigned to the source's output on every play.
        /// </summary>
        public AudioMixerGroup mixerGroup;
      }

      [System.Serializable]
      public class EntityClipReference
      {
        public AudioEntity entity;
        public ClipReference[] clipReferences;

        [System.Serializable]
        public class ClipReference
        {
          public string key;
          public AudioClip clip;

          //unity serializer demand ref to the default constructor
          public ClipReference()
          {

          }

          public ClipReference(string key, AudioClip clip)
          {
            this.key = key;
            this.clip = clip;
          }
        }
      }
    }

    /// <summary>
    /// Pools AudioSource components per entity on the controller's GameObject. Sources are never
    /// removed, only reused once they are stopped and free of a Global fade.
    /// </summary>
    public class SourceHandler
    {
      private Dictionary<AudioEntity, List<SourceProperties>> sourcePool;
      private Dictionary<AudioEntity, float> volumeReference;
      /// <summary>
      /// GameObject that new AudioSource components are added to.
      /// </summary>
      private MonoBehaviour monoAuthority;

      private FadePropertiesHandler fadePropertiesHandler;



      public void Setup(MonoBehaviour monoAuthority, Dictionary<AudioEntity, float> volumeReference)
      {
        this.sourcePool = new Dictionary<AudioEntity, List<SourceProperties>>();
        this.volumeReference = volumeReference;
        this.monoAuthority = monoAuthority;
        this.fadePropertiesHandler = new FadePropertiesHandler();
      }

      public void UpdateLoop()
      {
        this.fadePropertiesHandler.UpdateLoop();
      }

      public bool HasPlayingAudioSource(AudioEntity entity, string key)
      {
        if (!this.sourcePool.ContainsKey(entity))
        {
          return false;
        }

        List<SourceProperties> sources = this.sourcePool[entity];
        for (int i = 0; i < sources.Count; i++)
        {
          SourceProperties iSource = sources[i];
          // The stored key is the one last played on the source, compared exactly.
          if (iSource.key == key && iSource.source.isPlaying)
          {
            return true;
          }
        }

        return false;
      }

      public void PlayClip(AudioEntity entity, string key, float targetVolume, float fadeTime, AudioClip clip, bool loop,
        AudioMixerGroup mixerGroup)
      {
        SourceProperties properties = this.GetAudioSource(entity, key);
        properties.source.clip = clip;
        properties.source.loop = loop;
        properties.source.outputAudioMixerGroup = mixerGroup;
        // A reused source may have been left at Global 0 by a stop fade, so Global is reset to the
        // entity's current reference before playing.
        properties.SetVolume(VolumeIdentifier.Global, this.volumeReference[entity]);

        // Fades Local from its current value, which is 1 on a new source, to targetVolume. Local
        // and Global fades are tracked separately, so this does not clash with a Global fade. With
        // fadeTime 0 the value is set at once, before Play.
        this.FadeAudioSource(properties, targetVolume, fadeTime, false, VolumeIdentifier.Local, false);
        properties.source.Play();
      }

      public void StopPlayingAudioSource(AudioEntity targetEntity, float fadeOutTime, string specificKey = null)
      {
        // An entity that has never played has no pool, so there is nothing to stop.
        if (!this.sourcePool.ContainsKey(targetEntity))
        {
          return;
        }

        List<SourceProperties> sources = this.sourcePool[targetEntity];
        if (specificKey != null)
        {
          for (int i = 0; i < sources.Count; i++)
          {
            SourceProperties iProperties = sources[i];

            // A source already fading out is left to its fade, so a repeated stop does not restart
            // the fade-out timer.
            if (iProperties.key == specificKey && iProperties.source.isPlaying)
            {
              this.FadeAudioSource(sources[i], 0f, fadeOutTime, true, VolumeIdentifier.Global);
            }
          }
        }
        else
        {
          for (int i = 0; i < sources.Count; i++)
          {
            SourceProperties iProperties = sources[i];

            if (iProperties.source.isPlaying)
            {
              // Stops fade Global to 0 with stopAfterFade set, leaving Local as it is; sources
              // that are not playing are left alone.
              this.FadeAudioSource(iProperties, 0f, fadeOutTime, true, VolumeIdentifier.Global);
            }
          }
        }
      }

      public void SetSourcesVolume(List<AudioEntityHandler.EntityProperties> entities, VolumeIdentifier volumeIdentifier, float volumeRatio, string specificKey = "", bool skipFade = false,
        bool unstoppable = false, bool useFadeInDuration = true)
      {
        for (int i = 0; i < entities.Count; i++)
        {
          AudioEntityHandler.EntityProperties iEntity = entities[i];
          if (iEntity == null)
          {
            continue;
          }

          this.SetSourceVolume(iEntity, volumeIdentifier, volumeRatio, specificKey, skipFade, unstoppable, useFadeInDuration);
        }
      }

      public void SetSourceVolume(AudioEntityHandler.EntityProperties entityProperties, VolumeIdentifier volumeIdentifier, float volumeRatio,
        string key = "", bool skipFade = false, bool unstoppable = false, bool useFadeInDuration = true)
      {
        if (entityProperties == null)
        {
          return;
        }

        if (volumeIdentifier == VolumeIdentifier.Global)
        {
          // The Global ratio is stored first, so sources played later also start at the new value.
          this.volumeReference[entityProperties.entity] = volumeRatio;
        }

        if (this.sourcePool.ContainsKey(entityProperties.entity))
        {
          List<SourceProperties> sources = this.sourcePool[entityProperties.entity];
          for (int i = 0; i < sources.Count; i++)
          {
            if (key == string.Empty || sources[i].key == key)
            {
              // Duration is 0 with skipFade; otherwise it is the entity's fadeInTime, or its
              // fadeOutTime when useFadeInDuration is false. With fadeInTime 0.5 and fadeOutTime
              // 1, the defaults give 0.5 s, useFadeInDuration false gives 1 s, and skipFade
              // applies at once.
              this.FadeAudioSource(sources[i], volumeRatio,
                skipFade ? 0f : useFadeInDuration ? entityProperties.fadeInTime : entityProperties.fadeOutTime,
                false, volumeIdentifier, unstoppable);
            }
          }
        }
      }

      private SourceProperties GetAudioSource(AudioEntity targetEntity, string key)
      {
        // Pools are created on first use per entity.
        if (!this.sourcePool.ContainsKey(targetEntity))
        {
          this.sourcePool.Add(targetEntity, new List<SourceProperties>());
        }

        SourceProperties properties = null;
        List<SourceProperties> sources = this.sourcePool[targetEntity];
        for (int i = 0; i < sources.Count; i++)
        {
          // Besides isPlaying, a source with a pending Global fade is skipped, since that fade
          // would keep writing its Global volume and might Stop it after the new clip starts.
          if (!sources[i].source.isPlaying && !this.fadePropertiesHandler.Contains(sources[i], VolumeIdentifier.Global))
          {
            properties = sources[i];
            break;
          }
        }

        if (properties != null)
        {
          // The key is overwritten so later stop and volume requests by key find the new clip.
          properties.key = key;
          return properties;
        }

        // A new source starts with Local 1 and Global taken from volumeReference.
        SourceProperties newProperties = new SourceProperties(key, this.monoAuthority.gameObject.AddComponent<AudioSource>(), this.volumeReference[targetEntity]);
        sources.Add(newProperties);
        return newProperties;
      }

      private void FadeAudioSource(SourceProperties sourceProperties, float targetVolume, float duration, bool stopAfterFade, VolumeIdentifier volumeIdentifier = VolumeIdentifier.Global,
        bool unstoppable = false)
      {
        this.fadePropertiesHandler.Add(sourceProperties, volumeIdentifier, duration, targetVolume, stopAfterFade, unstoppable);
      }



      /// <summary>
      /// The final AudioSource volume is Global times Local, so Global 0.8 and Local 0.5 give 0.4.
      /// Global follows the entity-wide setting and stop fades; Local follows the per-play target
      /// volume.
      /// </summary>
      public class SourceProperties
      {
        public string key;
        public AudioSource source;

        public Dictionary<VolumeIdentifier, float> volumeDictionary;



        /// <summary>
        /// source.volume is not written here. It is first set when SetVolume runs, which PlayClip
        /// does before Play.
        /// </summary>
        public SourceProperties(string key, AudioSource source, float globalVolume, float localVolume = 1f)
        {
          this.key = key;
          this.source = source;
          this.volumeDictionary = new Dictionary<VolumeIdentifier, float>();
          this.volumeDictionary.Add(VolumeIdentifier.Global, globalVolume);
          this.volumeDictionary.Add(VolumeIdentifier.Local, 1f);
        }

        public void SetVolume(VolumeIdentifier identifier, float value)
        {
          this.volumeDictionary[identifier] = value;
          this.RecalculateVolume();
        }

        public float GetVolume(VolumeIdentifier identifier)
        {
          return this.volumeDictionary[identifier];
        }

        private void RecalculateVolume()
        {
          this.source.volume = this.volumeDictionary[VolumeIdentifier.Global] * this.volumeDictionary[VolumeIdentifier.Local];
        }
      }

      /// <summary>
      /// Holds at most one fade per source and identifier, because Add updates a matching fade
      /// instead of adding a second one.
      /// </summary>
      public class FadePropertiesHandler
      {
        private List<FadeProperties> fadePropertieses;



        public FadePropertiesHandler()
        {
          this.fadePropertieses = new List<FadeProperties>();
        }

        public void UpdateLoop()
        {
          // Runs backwards so that RemoveAt leaves the indices still to be visited unchanged.
          for (int i = this.fadePropertieses.Count - 1; i >= 0; i--)
          {
            FadeProperties fadeProperties = this.fadePropertieses[i];
            // The counter is raised after the volume is set, so the first frame writes
            // startVolume. With duration 0.5 and deltaTime 0.25, frames apply progress 0 and 0.5,
            // then the third frame sets the target and stops the source if asked. A negative
            // duration completes on the next frame.
            if (fadeProperties.durationCounter >= fadeProperties.duration)
            {
              this.FadeCompleted(fadeProperties.sourceProperties, fadeProperties.volumeIdentifier, fadeProperties.targetVolume, fadeProperties.stopAfterFade);
              this.fadePropertieses.RemoveAt(i);
            }
            else
            {
              float progress = fadeProperties.durationCounter / fadeProperties.duration;
              float currentVolume = Mathf.Lerp(fadeProperties.startVolume, fadeProperties.targetVolume, progress);
              fadeProperties.sourceProperties.SetVolume(fadeProperties.volumeIdentifier, currentVolume);

              fadeProperties.durationCounter += Time.deltaTime;
            }
          }
        }

        public void Add(SlotMachineAudioController.SourceHandler.SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier,
          float duration, float targetVolume, bool stopAfterFade, bool unstoppable)
        {
          if (!this.Contains(sourceProperties, volumeIdentifier))
          {
            // A zero duration never enters the list; the target is applied at once.
            if (duration == 0f)
            {
              this.FadeCompleted(sourceProperties, volumeIdentifier, targetVolume, stopAfterFade);
              return;
            }

            this.fadePropertieses.Add(new FadeProperties(sourceProperties, volumeIdentifier, duration, targetVolume, stopAfterFade, unstoppable));
          }
          else
          {
            // This lookup matches volumeIdentifier, so only the fade checked above is changed.
            FadeProperties newProperty = this.GetFadeProperties(sourceProperties, volumeIdentifier);
            // An unstoppable fade ignores every later request for the same source and identifier,
            // stops included, until it ends.
            if (!newProperty.unstoppable)
            {
              if (stopAfterFade && newProperty.stopAfterFade)
              {
                return;
              }

              // Applies the target at once and drops the pending fade; the source is stopped only
              // if this request itself asks for it.
              if (duration == 0f)
              {
                this.FadeCompleted(sourceProperties, volumeIdentifier, targetVolume, stopAfterFade);
                this.fadePropertieses.Remove(newProperty);
                return;
              }

              // Otherwise the fade restarts from the current volume toward the new target, and a
              // pending stop stays set. A Global fade-out to stop that meets a Global SetVolume to
              // 1 over 0.5 s rises to 1 and then stops the source.
              newProperty.stopAfterFade = newProperty.stopAfterFade || stopAfterFade;
              newProperty.duration = duration;
              newProperty.durationCounter = 0f;
              newProperty.startVolume = sourceProperties.GetVolume(volumeIdentifier);
              newProperty.targetVolume = targetVolume;
            }
          }
        }

        private void FadeCompleted(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier, float targetVolume, bool stopAfterFade)
        {
          sourceProperties.SetVolume(volumeIdentifier, targetVolume);
          if (stopAfterFade)
          {
            sourceProperties.source.Stop();
          }
        }

        /// <summary>
        /// Removes only the first fade found for the source, whatever its identifier.
        /// </summary>
        public void Remove(SourceProperties sourceProperties)
        {
          for (int i = 0; i < this.fadePropertieses.Count; i++)
          {
            if (this.fadePropertieses[i].sourceProperties == sourceProperties)
            {
              this.fadePropertieses.RemoveAt(i);
              break;
            }
          }
        }

        public bool Contains(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier)
        {
          for (int i = 0; i < this.fadePropertieses.Count; i++)
          {
            if (this.fadePropertieses[i].sourceProperties == sourceProperties && this.fadePropertieses[i].volumeIdentifier == volumeIdentifier)
            {
              return true;
            }
          }

          return false;
        }

        /// <summary>
        /// Returns the first fade for the source whatever its identifier, or null if there is none.
        /// </summary>
        public FadeProperties GetFadeProperties(SourceProperties sourceProperties)
        {
          for (int i = 0; i < this.fadePropertieses.Count; i++)
          {
            if (this.fadePropertieses[i].sourceProperties == sourceProperties)
            {
              return this.fadePropertieses[i];
            }
          }

          return null;
        }

        private FadeProperties GetFadeProperties(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier)
        {
          for (int i = 0; i < this.fadePropertieses.Count; i++)
          {
            if (this.fadePropertieses[i].sourceProperties == sourceProperties && this.fadePropertieses[i].volumeIdentifier == volumeIdentifier)
            {
              return this.fadePropertieses[i];
            }
          }

          return null;
        }



        public class FadeProperties
        {
          public SourceProperties sourceProperties;

          public VolumeIdentifier volumeIdentifier;
          public float duration;
          public float targetVolume;

          public bool stopAfterFade;
          public bool unstoppable;

          /// <summary>
          /// Seconds elapsed, advanced by UpdateLoop.
          /// </summary>
          public float durationCounter;
          /// <summary>
          /// Volume the lerp starts from, captured when the fade is created or retargeted.
          /// </summary>
          public float startVolume;



          public FadeProperties(SourceProperties sourceProperties, VolumeIdentifier volumeIdentifier,
            float duration, float targetVolume, bool stopAfterFade, bool unstoppable)
          {
            this.sourceProperties = sourceProperties;
            this.volumeIdentifier = volumeIdentifier;
            this.duration = duration;
            this.targetVolume = targetVolume;
            this.stopAfterFade = stopAfterFade;
            this.unstoppable = unstoppable;
            this.durationCounter = 0f;
            this.startVolume = sourceProperties.GetVolume(volumeIdentifier);
          }
        }

      }
    }

    [System.Serializable]
    public class ProgressHandler
    {
      [SerializeField]
      private char progressSeperator;
      /// <summary>
      /// For each entity, the next index to hand out for each base key.
      /// </summary>
      private Dictionary<AudioEntity, Dictionary<string, int>> progressTracker;



      public void Setup()
      {
        this.progressTracker = new Dictionary<AudioEntity, Dictionary<string, int>>();
      }

      /// <summary>
      /// For a key with several matching clips, returns the key, the separator and an index that
      /// climbs to the last one and then stays there: with three matches it returns index 0, 1, 2,
      /// 2, 2 until ResetProgress. One match returns the key unchanged; none returns null.
      /// </summary>
      public string GetProgressedKey(AudioEntity entity, string key, string[] clipKeys)
      {
        if (!this.progressTracker.ContainsKey(entity))
        {
          this.progressTracker.Add(entity, new Dictionary<string, int>());
        }



        int keyClipsCount = this.GetKeyClipsCount(key, clipKeys);
        if (keyClipsCount > 1)
        {
          if (!this.progressTracker[entity].ContainsKey(key))
          {
            this.progressTracker[entity].Add(key, 0);
          }

          // The index is built into the key before the counter moves, so the first call yields 0.
          string returnKey = key + this.progressSeperator + this.progressTracker[entity][key].ToString();
          // Caps the counter at count - 1.
          if (this.progressTracker[entity][key] <= keyClipsCount - 2)
          {
            this.progressTracker[entity][key]++;
          }

          return returnKey;
        }

        if (keyClipsCount == 1)
        {
          return key;
        }

        return null;
      }

      public void ResetProgress(AudioEntity entity)
      {
        if (this.progressTracker.ContainsKey(entity))
        {
          // Keys are copied first so the loop can write values without enumerating the dictionary
          // it changes.
          string[] progressKeys = new string[this.progressTracker[entity].Keys.Count];
          this.progressTracker[entity].Keys.CopyTo(progressKeys, 0);

          for (int i = 0; i < progressKeys.Length; i++)
          {
            this.progressTracker[entity][progressKeys[i]] = 0;
          }
        }
      }

      private int GetKeyClipsCount(string key, string[] clipKeys)
      {
        int count = 0;
        for (int i = 0; i < clipKeys.Length; i++)
        {
          // Only the key itself or key + progressSeperator + index counts, so "Winner" and
          // agent-suffixed keys such as "Win_0&*1" are not counted.
          int index;
          if (clipKeys[i] == key || (clipKeys[i].StartsWith(key + this.progressSeperator, System.StringComparison.Ordinal) &&
            int.TryParse(clipKeys[i].Substring(key.Length + 1), out index)))
          {
            count++;
          }
        }

        return count;
      }
    }
  }
}
