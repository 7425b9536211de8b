/*
 * Builds the tool tab in the AutoCAD ribbon and provides the entry points that build and show it.
 * A LISP function taking one mode argument, and a command of the same name that always passes
 * "Lite", both call LoadRibbon. LoadRibbon stores the chosen title and lite flag in static fields,
 * then fills the tab with panels, rows and buttons through RibbonTools. MPTShowRibbon reads the
 * stored title to find and activate the tab, so it shows the tab from the most recent load.
 */
using System;
using Autodesk.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using System.Windows;
using Autodesk.AutoCAD.Runtime;

namespace MPTRibbon
{
    public class Commands
    {
        /// <summary>
        /// MPTShowRibbon looks the tab up by this title. LoadRibbon overwrites it on every call,
        /// even when the tab already exists.
        /// </summary>
        private static string title = "MPT";
        /// <summary>
        /// When true, LoadRibbon leaves out the alias and block-manager entries and the last four
        /// panels.
        /// </summary>
        private static bool isLite = false;

        private static void LoadRibbon(string mode)
        {
            Autodesk.AutoCAD.ApplicationServices.Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;

            // The match ignores case. Any other mode gives the full title and tool set.
            if (string.Compare(mode, "lite", true) == 0)
            {
                title = "MPT Lite";
                isLite = true;
            }
            else
            {
                title = "MPT";
                isLite = false;
            }

            // The lookup is by title only, so a full tab and a lite tab are separate tabs that can
            // both be present, though both get the same Id.
            RibbonTools ribbon = new RibbonTools(title, "MPTRibbonTab");
            // If the ribbon control did not exist yet, TabExists is false and the tab is held for
            // deferred adding, so the panels below are still built into it.
            if (ribbon.TabExists)       // Skip it if the Ribbon is already there
                return;

            RibbonPanel panel1 = ribbon.AddPanel(title);

            // The split button shows its last chosen entry as its face, because RibbonTools marks
            // it synchronized with the current item.
            RibbonSplitButton splitbuttonGU = ribbon.AddSplitButton(panel1, "General Utilities");
            // Each command string ends in a space, which the command line takes as Enter once
            // AdskCommandHandler sends it. The image key "CFG" selects CFG24.png and CFG16.png and
            // makes the Id MPTCFGCLICK.
            ribbon.AddButton(splitbuttonGU,"CFG","Configuration",false,System.Windows.Controls.Orientation.Vertical, RibbonItemSize.Standard,"mscc_mpt ");
            if (!isLite)
               ribbon.AddButton(splitbuttonGU,"AKA","Alias Controls",false,System.Windows.Controls.Orientation.Vertical, RibbonItemSize.Standard,"mscc_alias ");
            if (!isLite)
               ribbon.AddButton(splitbuttonGU,"BM","Block Manager",false,System.Windows.Controls.Orientation.Vertical, RibbonItemSize.Standard,"blockman ");
            ribbon.AddButton(splitbuttonGU,"LM","Layer Manager",false,System.Windows.Controls.Orientation.Vertical, RibbonItemSize.Standard,"mscc_lyr_mg ");
            // Strings in parentheses are AutoLISP expressions evaluated at the command line, not
            // command names.
            ribbon.AddButton(splitbuttonGU,"MANUAL_","Documentation",false,System.Windows.Controls.Orientation.Vertical, RibbonItemSize.Standard,"(mpt4_help 0) ");
            ribbon.AddButton(splitbuttonGU,"WEB_","CAD fx Web Site",false,System.Windows.Controls.Orientation.Vertical, RibbonItemSize.Standard,"(command \"shell\" \"start http://www.pridalor.example\") ");

            panel1 = ribbon.AddPanel("Edit");
            RibbonRowPanel row1 = ribbon.AddRow(panel1);
            // This short AddButton form makes large horizontal buttons with no text shown.
            ribbon.AddButton(row1,"PE","Power Edit","mscc_pedit ");
            // A row break starts a second line inside the same row panel, so Power Swap sits below
            // Power Edit.
            row1.Items.Add(new RibbonRowBreak());
            ribbon.AddButton(row1, "PS","Power Swap",  "mscc_swap ");

            panel1 = ribbon.AddPanel("Holes");
            row1 = ribbon.AddRow(panel1);
            ribbon.AddButton(row1,"CBORE","C'Bore Hole","mscc_cbore ");
            ribbon.AddButton(row1,"CSINK","C'Sink Hole","mscc_csink ");
            ribbon.AddButton(row1,"CLEAR","Clearance Hole","mscc_clear ");
            ribbon.AddButton(row1,"DRILL","Drilled Hole","mscc_drill ");
            row1.Items.Add(new RibbonRowBreak());
            ribbon.AddButton(row1,"PIPE","Pipe Taps","mscc_pipe ");
            ribbon.AddButton(row1,"TAPS","Tapped","mscc_taps ");
            ribbon.AddButton(row1,"SLOT_","Slots","mscc_slot ");

            panel1 = ribbon.AddPanel("Fasteners");
            row1 = ribbon.AddRow(panel1);
            ribbon.AddButton(row1,"BHEAD","Button Head Screw","mscc_bhead ");
            ribbon.AddButton(row1,"FHEAD","Flat Head Screw","mscc_fhead ");
            ribbon.AddButton(row1,"SSCR","Set Screw","mscc_sscr ");
            ribbon.AddButton(row1,"SHLDR","Shoulder Screw","mscc_shldr ");
            ribbon.AddButton(row1,"SHCS","Socket Head Cap Screw","mscc_shcs ");
            ribbon.AddButton(row1,"MS_","Machine Screw","mscc_ms ");
            row1.Items.Add(new RibbonRowBreak());
            ribbon.AddButton(row1,"SMS_","Sheet Metal Screw","mscc_sms ");
            ribbon.AddButton(row1,"DOWEL","Dowel","mscc_dowel ");
            ribbon.AddButton(row1,"HXHD","Hex Head Bolt","mscc_hxhd ");
            ribbon.AddButton(row1,"LHSHCS","Low Head Socket Head Cap Screw","mscc_lhshcs ");
            ribbon.AddButton(row1,"SQHD","Square Head Bolt","mscc_sqhd ");
            ribbon.AddButton(row1,"THEAD","T-Head Bolt","mscc_thead ");

            panel1 = ribbon.AddPanel("Nuts");
            row1 = ribbon.AddRow(panel1);
            ribbon.AddButton(row1,"SLCK","Self Locking Nut","mscc_slck ");
            ribbon.AddButton(row1,"HXNUT","Hex Nut","mscc_hxnut ");
            ribbon.AddButton(row1,"JMNUT","Jam Nut","mscc_jmnut ");
            row1.Items.Add(new RibbonRowBreak());
            ribbon.AddButton(row1,"HXFNUT","Hex Flange Nut","mscc_hxfnut ");
            ribbon.AddButton(row1,"HXMSNT","Hex Machine Screw Nut","mscc_hxmsnut ");

            panel1 = ribbon.AddPanel("Washers");
            row1 = ribbon.AddRow(panel1);
            // The three washer buttons run the same command and differ only in the washer type
            // stored first in the LISP global mscc_w_t. The (princ) keeps the setq result from
            // echoing.
            ribbon.AddButton(row1,"WASH","Washer","(progn(setq mscc_w_t \"fw\")(princ)) mscc_wash ");
            ribbon.AddButton(row1,"LOCK","Lock Washer","(progn(setq mscc_w_t \"lw\")(princ)) mscc_wash ");           
            row1.Items.Add(new RibbonRowBreak());
            ribbon.AddButton(row1,"HCLOCK","High Collar Lock Washer","(progn(setq mscc_w_t \"hc\")(princ)) mscc_wash ");

            panel1 = ribbon.AddPanel("Steel Shapes");
            row1 = ribbon.AddRow(panel1);
            // Each shape button stores its code in mscc_shape before running mscc_sshape, the same
            // pattern as the washers.
            ribbon.AddButton(row1,"W","W Shape","(progn(setq mscc_shape \"W\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"M","M Shape","(progn(setq mscc_shape \"M\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"S","S Shape","(progn(setq mscc_shape \"S\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"HP","HP Shape","(progn(setq mscc_shape \"HP\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"C","C Shape Channel","(progn(setq mscc_shape \"C\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"MC","MC Shape Channel","(progn(setq mscc_shape \"MC\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"WT","W Shape Tee","(progn(setq mscc_shape \"WT\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"MT","M Shape Tee","(progn(setq mscc_shape \"MT\")(princ)) mscc_sshape ");
            row1.Items.Add(new RibbonRowBreak());
            ribbon.AddButton(row1,"ST","S Shape Tee","(progn(setq mscc_shape \"ST\")(princ)) mscc_sshape ");
            // Here the image key ANG differs from the stored shape code, which is "L".
            ribbon.AddButton(row1,"ANG","Angle","(progn(setq mscc_shape \"L\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"2L","Double Angle","(progn(setq mscc_shape \"2L\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"TS","Tubing","(progn(setq mscc_shape \"TS\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"P","Standard Weight Pipe","(progn(setq mscc_shape \"P\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"PX","Extra Strong Pipe","(progn(setq mscc_shape \"PX\")(princ)) mscc_sshape ");
            ribbon.AddButton(row1,"PXX","Double-Extra Strong Pipe","(progn(setq mscc_shape \"PXX\")(princ)) mscc_sshape ");

            // Lite mode ends the tab here; the four panels below are built only for the full
            // title.
            if (!isLite)
            {
                panel1 = ribbon.AddPanel("Dimensioning");
                row1 = ribbon.AddRow(panel1);
                ribbon.AddButton(row1,"DATUM","Datum Dimensioning","mscc_datum ");
                ribbon.AddButton(row1,"HOLCHT","Hole Charting","mscc_hole_cht ");
                ribbon.AddButton(row1,"BAL_","Ballooning","(progn(mscc_chk_arx \"balfx\" \"balfx\")(princ)) ");
                ribbon.AddButton(row1,"DIMG","Dim Gap","mscc_dimgap ");
                row1.Items.Add(new RibbonRowBreak());
                ribbon.AddButton(row1,"PLUSM","Plus / Minus","mscc_pm ");
                ribbon.AddButton(row1,"CENT","Center Line Utility","mscc_cent ");
                ribbon.AddButton(row1,"LEAD_","Enhanced Leader Command","ldrfx ");

                // This panel reuses the title of the split button in the first panel, but it is a
                // separate panel.
                panel1 = ribbon.AddPanel("General Utilities");
                row1 = ribbon.AddRow(panel1);
                ribbon.AddButton(row1,"DEN","Enlarge Detail","pridalor_enlarge ");
                ribbon.AddButton(row1,"XPTXT","Export Text File","mscc_export ");
                ribbon.AddButton(row1,"CR","Copy Rotate","mscc_copy_rot ");
                ribbon.AddButton(row1,"KY","Key Way","mscc_kw ");
                ribbon.AddButton(row1,"MCHAM","Modified Chamfer","mscc_cham2 ");
                row1.Items.Add(new RibbonRowBreak());
                ribbon.AddButton(row1,"MFIL","Modified Fillet","mscc_fillet2 ");
                ribbon.AddButton(row1,"PERIM","Perimeter","mscc_per ");
                ribbon.AddButton(row1,"RELIM","Relimit","mscc_relim ");
                ribbon.AddButton(row1,"SED","Sequential Attribute / Text Edit","mscc_edatt2 ");
                ribbon.AddButton(row1,"TBRK","Tube Break","mscc_tubebrk ");

                panel1 = ribbon.AddPanel("Bonus Programs");
                row1 = ribbon.AddRow(panel1);
                ribbon.AddButton(row1,"CFL","Cam Follower","mscc_camflr ");
                ribbon.AddButton(row1,"FLBK","Flange Block","mscc_fb ");
                ribbon.AddButton(row1,"JIC","JIC Cylinder","mscc_jic_cyl ");
                ribbon.AddButton(row1,"PBLK","Pillow Block","mscc_pb ");
                ribbon.AddButton(row1,"PINR","Pin Retainer","mscc_pinret ");
                row1.Items.Add(new RibbonRowBreak());
                ribbon.AddButton(row1,"RODC","Rod Clevis","mscc_rclvs ");
                ribbon.AddButton(row1,"RODCP","Rod Coupling","mscc_rcplg ");
                ribbon.AddButton(row1,"RODE","Rod Eye","mscc_reye ");
                ribbon.AddButton(row1,"BUSHG","ANSI Bushings","mscc_bushg ");
                ribbon.AddButton(row1,"RRING","Retaining Rings","mscc_rring ");

                panel1 = ribbon.AddPanel("Group Utilities");
                row1 = ribbon.AddRow(panel1);
                // Prompts for a block name, upper-cases it and inserts it with a leading "*" so it
                // comes in exploded. The three pauses hand the insert's prompts to the user, and
                // mscc_set_mark and mscc_end_mark bracket the new objects under that name.
                ribbon.AddButton(row1,"IEXP","Insert *","(progn(terpri) (setq blk (strcase (getstring \"Enter WBlock: \"))) (setq wblk (strcat \"*\" blk)) (mscc_set_mark) (command \"._insert\" wblk pause pause pause) (mscc_end_mark blk)(princ)) ");
                // Reads the block name from DXF group 2 before exploding. pridalor_eindex is
                // decremented before the explode, so the explode's output falls inside the mark
                // range.
                ribbon.AddButton(row1,"B2G","Block to Group","(progn(terpri) (setq name (cdr (assoc 2 (entget (setq en (car(entsel \"Select block: \")))))))(mscc_set_mark)(setq pridalor_eindex (1- pridalor_eindex))(command \"._explode\" en)(mscc_end_mark name)(princ)) ");
                // Group to Block and Group to WBlock call the same function, differing only in the
                // "b" or "w" argument.
                ribbon.AddButton(row1,"G2B","Group to Block","(mscc_grp2blk \"b\") ");
                row1.Items.Add(new RibbonRowBreak());
                ribbon.AddButton(row1,"G2W","Group to WBlock","(mscc_grp2blk \"w\") ");
                // Set Mark and End Mark expose the two bracketing calls separately; End Mark
                // passes nil instead of a name.
                ribbon.AddButton(row1,"SM","Set Mark","(progn(mscc_set_mark)(prompt \"Group Mark Started!\")(princ)) ");
                ribbon.AddButton(row1,"EM","End Mark","(mscc_end_mark nil) ");
            }
        }

        /// <summary>
        /// Called from LISP as (MPTLoadRibbon "lite"), or with any other string for the full tab.
        /// It returns nil on every path, including after a successful load.
        /// </summary>
        [LispFunctionAttribute("MPTLoadRibbon")]
        public static ResultBuffer MPTLoadRibbon(ResultBuffer buf)
        {
            Document acDoc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.EditorInput.Editor ed = acDoc.Editor;

            ResultBuffer rb = new ResultBuffer(new TypedValue((int) LispDataType.Nil));

            string argmsg = "\nInvalid number of arguments, expects 1";
            Array allargs;
            try
            {
                // We may throw an exception trying to access the incoming
                // args, so let's handle them gracefully
                allargs = buf.AsArray();
                if (allargs.Length != 1)  // We're expecting the mode only
                {
                    ed.WriteMessage(argmsg);
                    return rb;
                }
            }
            catch (System.Exception)
            {
                // If something goes wrong, just display a message
                ed.WriteMessage(argmsg);
                // If buf is null, the AsArray call throws and lands here, giving the same message
                // as a wrong argument count.
                return rb;
            }

            // The single argument must be a string, because its Value is cast to string before
            // LoadRibbon's case-insensitive test.
            LoadRibbon((string)((TypedValue)allargs.GetValue(0)).Value);

            return rb;
        }

        /// <summary>
        /// Typed at the command line, this name always builds the lite tab; the LISP form above is
        /// the way to ask for the full one.
        /// </summary>
        [CommandMethod("MPTLoadRibbon")]
        public static void MPTLoadRibbon()
        {
            LoadRibbon("Lite");
        }

        /// <summary>
        /// Makes the tab the active one. Nothing happens if the ribbon has not been created or no
        /// tab carries the stored title.
        /// </summary>
        [CommandMethod("MPTShowRibbon")]
        public static void MPTShowRibbon()
        {
            RibbonControl ribbon = ComponentManager.Ribbon;
            if (ribbon != null)
            {
                RibbonTab rtab = RibbonTools.HasTab(MPTRibbon.Commands.title);
                if (rtab != null)
                {
                    ribbon.ActiveTab = rtab;
                }
            }
        }
    }
}
