/*
 * Describes one form field as a plain property bag: its id and labels, a type string, a default
 * value, text validation settings, an input type and a list of SItem entries. The class itself
 * never checks any of these settings.
 */
using System;
using System.Collections.Generic;

namespace SyviDex.DataModel
{
    public class ApiFormItem
    {
        public string ID { get; set; }
        public string Description { get; set; }
        public string Hint { get; set; }
        public String TYPE { get; set; }
        public string DefaultValue { get; set; }
        public Boolean TextAllowEmpty { get; set; }
        public Int32 TextMaxlength { get; set; }
        public string TextReg { get; set; }
        public string TextRegHint { get; set; }
        public int InputType { get; set; }
        public string CataLogID { get; set; }
        public string AttachCataID { get; set; }
        public List<SItem> SItems { get; set; }
    }
}
