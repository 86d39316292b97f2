/*
 * Defines page-level shapes: a page with a color schema, a background color and a list of modules.
 * It also has small wrappers that pair a StatusInfo with an action, or with an AIID and URL. All
 * are property bags whose lists stay null until they are set.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace SyviDex.DataModel
{
    public class ZActionItem
    {
        public StatusInfo StatusInfo { get; set; }
        public ActionItem ActionItem { get; set; }
    }

    public class Share2AIID
    {
        public StatusInfo Status { get; set; }
        /// <summary>
        /// AIID is 64-bit, so it holds values beyond the Int32 range used for the module ids.
        /// </summary>
        public Int64 AIID { get; set; }
        public String URL { get; set; }
    }

    public class ColorSchema
    {
        /// <summary>
        /// Each color is an unparsed string, and the colors come in Dark and Light pairs.
        /// </summary>
        public String DarkGlobalBG { get; set; }
        public String LightGlobalBG { get; set; }
        public String DarkBG { get; set; }
        public String DarkBG2 { get; set; }
        public String LightlBG { get; set; }
        public String LightlBG2 { get; set; }
        public String DarkFont { get; set; }
        public String LightFont { get; set; }
        public String DarkBorder { get; set; }
        public String LightBorder { get; set; }
    }

    public class MItem
    {
        public String Title { get; set; }
        public String IMG { get; set; }
        public List<ActionItem> ActionItems { get; set; }
    }

    public class ModuleItem
    {
        public Int32 ModuleItemID { get; set; }
        public Int32 ModuleID { get; set; }
        public List<MItem> MItems { get; set; }
        /// <summary>
        /// MItems, ZItems and CItems are three separate lists of different element types, and each
        /// is null until it is assigned.
        /// </summary>
        public List<Item> ZItems { get; set; }
        public List<CItem> CItems { get; set; }

    }

    public class ModulePage
    {
        public StatusInfo StatusInfo { get; set; }
        public ColorSchema ColorSchema { get; set; }
        public String BGColor { get; set; }
        public List<ModuleItem> ModuleItems { get; set; }
    }
}
