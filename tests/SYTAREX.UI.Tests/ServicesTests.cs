/*
 * Checks two service helpers: SafeDataCaster.ToDateTime, which turns a DateTime, an integer whose
 * digits run year, month, day, or a short date string into a DateTime and falls back to
 * DateTime.MinValue on null, DBNull, zero, a short or unparseable text; and sytarexXML attribute
 * access with defaults.
 */
using System;
using System.Xml;
using SYTAREX.Services;
using Xunit;

namespace SYTAREX.UI.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void SafeDataCaster_ToDateTime()
        {
            var d = new DateTime(2024, 1, 31, 10, 5, 0);
            Assert.Equal(d, SafeDataCaster.ToDateTime(d));
            Assert.Equal(DateTime.MinValue, SafeDataCaster.ToDateTime(null));
            Assert.Equal(DateTime.MinValue, SafeDataCaster.ToDateTime(DBNull.Value));
            // The integer form gives midnight of the same day.
            Assert.Equal(d.Date, SafeDataCaster.ToDateTime(20240131));
            Assert.Equal(d.Date, SafeDataCaster.ToDateTime(d.ToString("d")));
            Assert.Equal(DateTime.MinValue, SafeDataCaster.ToDateTime(0));
            // A short is not read as a date, even though an int is.
            Assert.Equal(DateTime.MinValue, SafeDataCaster.ToDateTime((short)5));
            Assert.Equal(DateTime.MinValue, SafeDataCaster.ToDateTime("no date"));
        }

        [Fact]
        public void SytarexXML_DefaultsAndRoundTrip()
        {
            XmlElement node = new XmlDocument().CreateElement("State");
            Assert.Equal("x", sytarexXML.GetAttribute(node, "Name", "x"));
            Assert.True(sytarexXML.GetAttributeBool(node, "Lock", true));
            sytarexXML.AddAttribute(node, "Lock", false);
            Assert.False(sytarexXML.GetAttributeBool(node, "Lock", true));
            // An attribute that is present but empty is returned as-is, not replaced by the
            // default.
            node.SetAttribute("Name", "");
            Assert.Equal("", sytarexXML.GetAttribute(node, "Name", "x"));
        }
    }
}
