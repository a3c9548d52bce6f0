/*
 * Records one related bundle as a product code, a version and a relation kind, all set once in the
 * constructor; LogMessage tags each message with the product code before passing it to the parent
 * model's log.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace CustomBA.Models
{
    public class RelatedBundle
    {
        protected MainModel model;

        public Version Version { get; private set; }

        public string ProductCode { get; private set; }

        public RelatedOperation Operation { get; private set; }

        public RelatedBundle(MainModel _model, String _productCode, Version _version, RelatedOperation _operation)
        {
            this.model = _model;
            this.Version = _version;
            this.ProductCode = _productCode;
            this.Operation = _operation;
        }

        protected void LogMessage(String msg)
        {
            this.model.LogMessage(String.Format("RelatedBundle {0} : {1}", this.ProductCode, msg));
        }
    }
}
