/*
 * Event-argument and message types for a WebSocket connection. Each EventArgs subclass carries one
 * kind of payload: the server URL on connect, a message type with its raw JSON, an order or remote
 * command as raw JSON, or a notification's title, text and kind. The EventArgs properties are set
 * once in the constructor and are read-only afterwards, while the message classes use settable
 * properties.
 */
using System;
using System.Net.WebSockets;
using System.Security.Cryptography;
using Serilog;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ProductionZoneTemplatesApp.Services
{
    public class WebSocketConnectedEventArgs : System.EventArgs
    {
        public string ServerUrl { get; }
        public WebSocketConnectedEventArgs(string serverUrl) { ServerUrl = serverUrl; }
    }

    public class WebSocketMessageEventArgs : System.EventArgs
    {
        public string Type { get; }
        public string RawJson { get; }
        /// <summary>
        /// RawJson keeps the message as an unparsed string next to its Type, and parsing is left to
        /// whoever handles the event.
        /// </summary>
        public WebSocketMessageEventArgs(string type, string rawJson) { Type = type; RawJson = rawJson; }
    }

    public class NewOrderEventArgs : System.EventArgs
    {
        public string OrderJson { get; }
        public NewOrderEventArgs(string orderJson) { OrderJson = orderJson; }
    }

    public class NotificationEventArgs : System.EventArgs
    {
        public string Title { get; }
        public string Message { get; }
        public string NotificationType { get; }
        public NotificationEventArgs(string title, string message, string notificationType)
        {
            Title = title;
            Message = message;
            NotificationType = notificationType;
        }
    }

    public class WsRemoteCommandEventArgs : System.EventArgs
    {
        public string CommandJson { get; }
        public WsRemoteCommandEventArgs(string commandJson) { CommandJson = commandJson; }
    }

    public class WebSocketMessage
    {
    }

    /// <summary>
    /// Adds only Title and NotificationType to the empty base; unlike NotificationEventArgs, it has
    /// no message text.
    /// </summary>
    public class NotificationMessage : WebSocketMessage
    {
        public string Title { get; set; }
        public string NotificationType { get; set; }
    }
}
