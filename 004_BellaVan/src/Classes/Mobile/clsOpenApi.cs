/*
 * Holds in-memory records for a mobile device and the users seen on it. MobileDevice builds its
 * relay crypto channel from Secret on first use and then keeps it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BellaVan.Classes.OpenApi;

namespace BellaVan.Classes.Mobile
{
    internal sealed class MobileDeviceUser
    {
        public short Id;
        public string Name = "";
        public DateTime? LastLogin;
        public DateTime? LastActive;
        public DateTime? LastVoice;
    }

    internal sealed class MobileDevice
    {
        public string Id = "";
        public short UserId;
        public string Name = "";
        public string Book = "";
        public byte[] Secret = new byte[0];
        public DateTime CreatedAt;
        public DateTime? LastSeen;
        public short LastUserId;
        public string LastUserName = "";
        public DateTime? LastLogin;
        public string AiCode = "";
        public string AiOwner = "";
        public List<MobileDeviceUser> Users = new List<MobileDeviceUser>();
        MobileRelayCrypto.Channel channel;
        /// <summary>
        /// The channel is created from Secret on first read and cached in channel. Replacing Secret
        /// afterwards does not change a channel already built.
        /// </summary>
        public MobileRelayCrypto.Channel Channel { get { return this.channel ?? (this.channel = MobileRelayCrypto.Open(this.Secret)); } }
    }
}
