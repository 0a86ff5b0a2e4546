/*
 * Declares data types with no behavior: entity records carrying project, server, driver and group
 * ids for a monitored display window, a timestamped trend sample kept as raw bytes, and an event
 * request, plus small enums for relative position, response kinds and folder selection.
 */
using System;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Xml.XPath;
using Azure;
using Azure.Data.Tables;
using Azure.Storage.Files.DataLake;
using Azure.Storage.Files.DataLake.Models;
using JalsaLia;

using DevExpress.XtraEditors;
using Microsoft.Azure.Devices.Client;
using Microsoft.Azure.Devices.Client.Exceptions;
using Microsoft.Azure.Devices.Shared;
using System.Text.RegularExpressions;
using System.Reflection.Emit;

namespace Talsaro.App.DaldaVik
{
    public enum DetectGMTPositionType : int { Prev = -1, Equals = 0, Next = 1, }
    public class DspWindowMonitor : EntityBase
    {
        public DateTime LastAccess { get; set; }
        public int SettingId { get; set; }
        /// <summary>
        /// Defaults to an empty string, so a freshly built instance never holds null here.
        /// </summary>
        public string DspDeviceId { get; set; } = string.Empty;
        public int ProjectId { get; set; }
        public int ServerId { get; set; }
        public int DriverId { get; set; }
        public int GroupId { get; set; }
        public string DspWindow { get; set; } = string.Empty;
    }
    public class RealtimeTrendData: EntityBase
    {
        public int SettingId { get; set; }
        public DateTime CollectTime { get; set; }
        public int ProjectId { get; set; }
        public int ServerId { get; set; }
        public int DriverId { get; set; }
        public int GroupId { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public byte[] Record { get; set; }
    }
    public class SendEventToCore: EntityBase
    {
        public int ProjectId { get; set; }
        public int ServerId { get; set; }
        public string RequestEvent { get; set; }
    }
    /// <summary>
    /// Each member is a distinct bit, so values combine; for example, Alarm | Group gives 0b0110 =
    /// 6, and All equals all three bits set.
    /// </summary>
    [Flags] public enum ResponseTypeEnum: int { Signal = 0b0001, Alarm = 0b0010, Group = 0b0100, All = 0b0111 }
    // ... selected target (cloud) folder type.
    public enum EnumSelectCloudFolderType: int
    { 
        /// <summary>
        /// Implicit values: Regist is 0 and Reference is 1.
        /// </summary>
        Regist,
        Reference,
    }
}
