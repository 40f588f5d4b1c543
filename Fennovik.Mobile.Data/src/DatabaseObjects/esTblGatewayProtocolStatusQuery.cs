/*
 * Base dynamic query that exposes the four gateway protocol status columns as query items, typed
 * to match the column metadata; Meta hands the query the shared TblGatewayProtocolStatusMetadata
 * instance.
 */
namespace Fennovik.Mobile.Data.DatabaseObjects
{
    using System;
    using System.Data.Common;
    using EntitySpaces.DynamicQuery;
    using EntitySpaces.Interfaces;
    using Fennovik.Mobile.Data.DatabaseObjects;

    public abstract class esTblGatewayProtocolStatusQuery : esDynamicQuery
    {
        override protected IMetadata Meta
        {
            get { return TblGatewayProtocolStatusMetadata.Meta(); }
        }

        /// <summary>
        /// Each getter builds a new esQueryItem tied to this query; the string is the database
        /// column name, not the property name.
        /// </summary>
        public esQueryItem GpsId
        {
            get { return new esQueryItem(this, "GPS_ID", esSystemType.Int32); }
        }
        public esQueryItem GpsValue
        {
            get { return new esQueryItem(this, "GPS_VALUE", esSystemType.Int32); }
        }
        public esQueryItem GpsCode
        {
            get { return new esQueryItem(this, "GPS_CODE", esSystemType.String); }
        }
        public esQueryItem GpsDescription
        {
            get { return new esQueryItem(this, "GPS_DESCRIPTION", esSystemType.String); }
        }
    }
}
