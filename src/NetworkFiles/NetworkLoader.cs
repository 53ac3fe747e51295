/*
 * Builds the simulated network from a JSON configuration file. LoadNetwork walks the top-level
 * properties in document order. Each entry of the "Nodes" array becomes a Node chosen by its
 * typename, gets one router descriptor per listed station, and may add its "Data" pairs to the
 * parameters dictionary under the node's name. "Virtualize" can abort the load, and
 * "FreeSegmenting" sets a shared static flag in EmulationBase.Nodes. A missing file yields an
 * empty list, while any exception during reading or parsing yields null for both the list and the
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using sim_EG3000XT;
using System.Windows.Controls;
using System.Windows.Documents;
using EmulationBase;
using LoadshareEmulation;
using Telegrams2;
using PowerTelegrams;
using TelegramMeasures;
using Telegrams.Status;
using BoolTelegrams;
using TelegramVariants;
using LoadSharingTelegrams;
using Telegrams.Data6003;
using Telegrams.Loadshare;
using Telegrams.Plain;
using Telegrams.Group;
using Telegrams.Ldss;
using Telegrams.Primary6011;
using Telegrams.Secondary6011;
using Telegrams.Bare;
using sim_GC3000XT;

namespace NetworkFiles
{
    static class NetworkLoader
    {
        /// <summary>
        /// Callers must test for null. A Virtualize value other than "Plain" returns null while
        /// parameters still holds the entries collected so far.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Node> LoadNetwork(string file, out Dictionary<string, List<string[]>> parameters)
        {
            try
            {
                var nodes   = new List<Node>();
                     parameters = new Dictionary<string, List<string[]>>();

                if (File.Exists(file))
                {
                    using (StreamReader r = new StreamReader(file))
                    {
                        var txt = r.ReadToEnd();
                        var jo = JObject.Parse(txt);
                        foreach (var obj in jo)
                        {
                            var key   = obj.Key;
                            var value = obj.Value;

                            if (key == "Nodes")
                            {
                                // A "Nodes" value that is not an array is ignored, leaving the
                                // list empty.
                                if (value.GetType().Name == "JArray")
                                {

                                    foreach (var element in (JArray)value)
                                    {
                                        // The cast and the Trim on typename throw for a non-object
                                        // element or a missing typename, which sends the whole
                                        // load to the catch and returns null.
                                        var nodeElement = (JObject)element;
                                        Node object_ = null;
                                        var name = ((string)nodeElement["typename"]).Trim();
                                        // The typename is matched exactly after trimming, and the
                                        // trimmed text is what gets stored, so " Load " is kept as
                                        // "Load". An unknown typename leaves object_ null, so that
                                        // node is skipped along with its name, targets and data.
                                        switch (name)
                                        {
                                            case "Genset": { object_ = new Genset(); object_.typename = name; break; }
                                            case "SdGc3000T": { object_ = new LoadshareNode(); object_.typename = name; break; }
                                            case "Load": { object_ = new Load(); object_.typename = name; break; }
                                            case "Mains": { object_ = new Mains(); object_.typename = name; break; }
                                            // Tie and DynamicTie must carry TargetToRight; without
                                            // it Trim throws on null and the whole load fails.
                                            case "Tie": { object_ = new FixedTie(); object_.typename = name; (object_ as FixedTie).TargetToRight = ((string)nodeElement["TargetToRight"]).Trim(); break; }
                                            case "DynamicTie": { object_ = new DynamicTie(); object_.typename = name; (object_ as DynamicTie).TargetToRight = ((string)nodeElement["TargetToRight"]).Trim(); break; }
                                            case "LS6Tie": { object_ = new LS6Tie(); object_.typename = name; break; }
                                            case "LS6Mains": { object_ = new LS6Mains(); object_.typename = name; break; }
                                        }

                                        if (object_ != null)
                                        {
                                            // Every recognized node needs a name; it is also the
                                            // key for its parameters.
                                            object_.name = ((string)nodeElement["name"]).Trim();
                                            var Targets = ((JArray)nodeElement["Targets"]);
                                            // Targets is optional. Each entry needs a Router list,
                                            // or Split throws, while a missing ChannelType just
                                            // gives null.
                                            if (Targets != null)
                                            {
                                                foreach (var er in Targets)
                                                {
                                                    var element_router = (JObject)er;
                                                    var channel_type = (string)element_router["ChannelType"];
                                                    var router   = (string)element_router["Router"];
                                                    // Splitting drops empty entries and each name is
                                                    // trimmed, so "Hs0, Hs2,,Hs4" gives Hs0, Hs2 and
                                                    // Hs4. A blank-only entry survives the split, trims
                                                    // to empty and falls to default.
                                                    var stations = router.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                                    foreach (var stationEntry in stations)
                                                    {
                                                        var station = stationEntry.Trim();

                                                        // Each station name selects a telegram class, and
                                                        // the telegram is named after the station and built
                                                        // with two zero arguments. A new telegram is created
                                                        // for every occurrence, so a station listed twice
                                                        // yields two descriptors. Names outside Hs0 to Hs14
                                                        // are dropped.
                                                        switch (station)
                                                        {


                                                            case "Hs0":
                                                                object_.targets.Add(new RouterDescript(new AnalogTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs1":
                                                                object_.targets.Add(new RouterDescript(new RealValueTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs2":
                                                                object_.targets.Add(new RouterDescript(new MeasurementTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs3":
                                                                object_.targets.Add(new RouterDescript(new Telegrams.Status.StatusTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs4":
                                                                object_.targets.Add(new RouterDescript(new BoolTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs5":
                                                                object_.targets.Add(new RouterDescript(new TelegramVariants.StatusTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs6":
                                                                // Two different LoadshareTelegram classes are in
                                                                // scope: Hs6 uses the one in LoadSharingTelegrams
                                                                // and Hs8 the one in Telegrams.Loadshare, so the
                                                                // qualified names keep them apart.
                                                                object_.targets.Add(new RouterDescript(new LoadSharingTelegrams.LoadshareTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs7":
                                                                object_.targets.Add(new RouterDescript(new Data6003Telegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs8":
                                                                object_.targets.Add(new RouterDescript(new Telegrams.Loadshare.LoadshareTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs9":
                                                                object_.targets.Add(new RouterDescript(new PlainTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs10":
                                                                object_.targets.Add(new RouterDescript(new GroupTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs11":
                                                                object_.targets.Add(new RouterDescript(new LdssTelegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs12":
                                                                object_.targets.Add(new RouterDescript(new Primary6011Telegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs13":
                                                                object_.targets.Add(new RouterDescript(new Secondary6011Telegram(station, 0, 0), channel_type));
                                                                break;
                                                            case "Hs14":
                                                                object_.targets.Add(new RouterDescript(new BareTelegram(station, 0, 0), channel_type));
                                                                break;


                                                            default:
                                                                break;
                                                        }

                                                    }
                                                }
                                            }
                                            // Data is optional; its properties become key/value
                                            // pairs in file order.
                                            var data = (JObject)nodeElement["Data"];
                                            if (data != null)
                                            {
                                                var par = new List<string[]>();

                                                foreach (var dataEntry in data)
                                                {
                                                    var key2   = dataEntry.Key;
                                                    var value2 = dataEntry.Value.ToString();
                                                    // Commas become dots and the text is lowercased, so
                                                    // "1,5" is stored as "1.5" and "Yes" as "yes".
                                                    value2 = value2.Replace(',', '.').ToLower();

                                                    par.Add(new string[]{key2, value2});
                                                }

                                                // Because this is an indexer assignment, a later
                                                // node with the same name replaces the earlier
                                                // node's parameters, while both nodes stay in the
                                                // list. A node without Data adds no entry.
                                                parameters[object_.name] = par;
                                            }
                                            nodes.Add(object_);
                                        }
                                    }
                                }
                            }
                            else if (key == "Virtualize")
                            {
                                // Only "Plain" lets the loop continue; the check applies wherever
                                // the key appears, even after nodes have been built.
                                if (value.ToString() == "Plain") continue;
                                return null;
                            }
                            else
                            {
                                if (key == "loadExceptionFile")
                                {
                                    if (value.ToString() == "\"\"") continue;
                                }
                                else if (key == "FreeSegmenting")
                                {
                                    // The flag is static and set as soon as the key is read, so it
                                    // stays set even if the load later returns null; only "yes",
                                    // in any letter case, turns it on.
                                    EmulationBase.Nodes.FreeSegmenting = (value.ToString().ToLower() == "yes");
                                }
                            }
                        }
                    }
                }

                return nodes;
            }
            catch
            {
                // Resetting parameters means the caller never receives a partial dictionary after
                // an exception.
                parameters = null;
                return null;
            }
        }
    }
}
