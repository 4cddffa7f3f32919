/*
 * Holds one unit line of an assay report with no logic of its own: the unit's colour and image,
 * its size and count, glass and silk descriptions, an arch flag and free notes.
 */
namespace ClientModel.EldalioSection.UPVCSegment.Assay
{
    public class UPVCAssayItemReportModel
    {
        public string? UPVCUnit { get; set; }
        public string? UPVCUnitColor { get; set; }
        public string? UPVCUnitImage { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public int Amount { get; set; }
        public string? Glass { get; set; }
        public string? SilkType { get; set; }
        public bool HasArch { get; set; }
        public string? Notes { get; set; }
    }
}
