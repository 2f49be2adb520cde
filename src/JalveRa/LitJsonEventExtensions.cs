/*
 * Registers custom LitJson exporters so that event wrappers, event receivers and log events
 * serialize to fixed JSON shapes. Initialize must run before these types are serialized for the
 * custom shapes to take effect. Each wrapper exporter first serializes the inner event into a
 * separate buffer, then writes an envelope with name, version, player id, time and a type tag, and
 * embeds the pre-built JSON under data. The player wrapper also writes its receiver inline through
 * the same routine registered for EventReceiver.
 */
using System;
using MidaVel.Plugin.LitJson;
using JalveRa.Events;
using JalveRa.Interfaces;
using UnityEngine;

namespace JalveRa
{
    public static class LitJsonEventExtensions
    {
        public static void Initialize()
        {
            JsonMapper.RegisterExporter<GameEventWrapper>(ExportGameEventWrapper);
            JsonMapper.RegisterExporter<PlayerEventWrapper>(ExportPlayerEventWrapper);
            JsonMapper.RegisterExporter<EventReceiver>(ExportEventReceiver);
            JsonMapper.RegisterExporter<LogEvent>(ExportLogEvent);
        }
        
        private static void ExportGameEventWrapper(GameEventWrapper wrapper, JsonWriter writer)
        {
            var subEventStringBuilder = new System.Text.StringBuilder();
            var subEventWriter = new JsonWriter(subEventStringBuilder);
            // The inner event goes through JsonMapper, so any exporter registered for its own type
            // applies, and the result is inserted as the data value with WriteObjectString.
            JsonMapper.ToJson(wrapper.evt, subEventWriter);

            writer.WriteObjectStart();
            // The wrapper's name is written under the key evt, not name, so readers of this JSON
            // must look for evt.
            writer.WritePropertyName("evt"); writer.Write(wrapper.name);
            writer.WritePropertyName("version"); writer.Write(wrapper.version);
            writer.WritePropertyName("playerId"); writer.Write(wrapper.playerID);
            writer.WritePropertyName("time"); writer.Write(wrapper.time);
            // The fixed tag GAME separates this envelope from the PLAYER envelopes written below.
            writer.WritePropertyName("type"); writer.Write("GAME");
            writer.WritePropertyName("data"); writer.WriteObjectString(subEventStringBuilder.ToString());
            writer.WriteObjectEnd();
        }

        private static void ExportPlayerEventWrapper(PlayerEventWrapper wrapper, JsonWriter writer)
        {
            var subEventStringBuilder = new System.Text.StringBuilder();
            var subEventWriter = new JsonWriter(subEventStringBuilder);
            JsonMapper.ToJson(wrapper.evt, subEventWriter);

            writer.WriteObjectStart();
            writer.WritePropertyName("evt"); writer.Write(wrapper.name);
            writer.WritePropertyName("version"); writer.Write(wrapper.version);
            writer.WritePropertyName("playerId"); writer.Write(wrapper.playerID);
            writer.WritePropertyName("time"); writer.Write(wrapper.time);
            // Only the player envelope carries the extra v field.
            writer.WritePropertyName("v"); writer.Write(wrapper.v);
            writer.WritePropertyName("type"); writer.Write("PLAYER");
            // The receiver property is left out entirely when it is null; otherwise it is written
            // inline into the same writer.
            if (wrapper.evt.Receiver != null)
            {
                writer.WritePropertyName("receiver"); ExportEventReceiver(wrapper.evt.Receiver, writer);
            }
            writer.WritePropertyName("data"); writer.WriteObjectString(subEventStringBuilder.ToString());
            writer.WriteObjectEnd();
        }

        private static void ExportEventReceiver(EventReceiver obj, JsonWriter writer)
        {
            writer.WriteObjectStart();
            // Null or empty ids are skipped, so a receiver with neither id is written as {}.
            if (!string.IsNullOrEmpty(obj.FacebookId))
            {
                writer.WritePropertyName("FacebookId"); writer.Write(obj.FacebookId);
            }
            if (!string.IsNullOrEmpty(obj.PlayerId))
            {
                writer.WritePropertyName("PlayerId"); writer.Write(obj.PlayerId);
            }
            writer.WriteObjectEnd();
        }

        private static void ExportLogEvent(LogEvent evt, JsonWriter writer)
        {
            writer.WriteObjectStart();
            // Severity is written as its ToString text.
            writer.WritePropertyName("Severity"); writer.Write(evt.Severity.ToString());
            writer.WritePropertyName("Origin"); writer.Write(evt.Origin);
            writer.WritePropertyName("ExceptionType"); writer.Write(evt.ExceptionType);
            if (!string.IsNullOrEmpty(evt.Message))
            {
                // Message and StackTrace are written as Base64 of their UTF-8 bytes, so "hi"
                // becomes "aGk="; quotes and newlines in them then need no JSON escaping.
                writer.WritePropertyName("Message"); writer.Write(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(evt.Message)));
            }
            if (!string.IsNullOrEmpty(evt.StackTrace))
            {
                writer.WritePropertyName("StackTrace"); writer.Write(System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(evt.StackTrace)));
            }
            writer.WriteObjectEnd();
        }

    }
}
