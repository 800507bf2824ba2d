using System;

namespace jalleza {
    /// <summary>
    /// Data to be sent together with its content type and optional content.
    /// </summary>
    internal class wehkf {
        /// <summary>
        /// The raw data.
        /// </summary>
        private holxl<byte> _rawData;
        /// <summary>
        /// The content type of the raw data.
        /// </summary>
        private hdzqm _contentType;
        /// <summary>
        /// The optional content.
        /// </summary>
        private fgfsd<object> _content;
        /// <summary>
        /// Indicates whether the data belongs to the first flight.
        /// </summary>
        private bool _isFirstFlight;
        /// <summary>
        /// The second argument is taken as the content type, and no content is attached.
        /// </summary>
        public wehkf(ArraySegment<byte> data, hdzqm applicationData) : this ((holxl<byte>)data,applicationData,fgfsd<object>.qpudl) { }
        public wehkf(holxl<byte> rawData, hdzqm contentType, fgfsd<object> content) : this (rawData,contentType,content,false) { }
        /// <summary>
        /// Stores the values as given, without checks; the shorter constructors leave isFirstFlight
        /// false.
        /// </summary>
        public wehkf(holxl<byte> rawData, hdzqm contentType, fgfsd<object> content, bool isFirstFlight) {
            wrmjc=rawData;
            ukqll=contentType;
            ehzio=content;
            xqtlu=isFirstFlight;
        }
        public bool xqtlu {
            get {
                return _isFirstFlight;
            }
            private set {
                _isFirstFlight=value;
            }
        }
        public holxl<byte> wrmjc {
            get {
                return _rawData;
            }
            private set {
                _rawData=value;
            }
        }
        public hdzqm ukqll {
            get {
                return _contentType;
            }
            private set {
                _contentType=value;
            }
        }
        public fgfsd<object> ehzio {
            get {
                return _content;
            }
            private set {
                _content=value;
            }
        }
    }
}
