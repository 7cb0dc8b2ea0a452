/// <summary>
/// Turns the input into a ConvertedModel in three stages over one shared buffer: each stage passes
/// its first call's result to sge, then builds from sgf.
/// </summary>
internal static class ModelConverter
{
	public static ConvertedModel Convert(InputStream input)
	{
		PayloadBuffer buffer = new PayloadBuffer(input);

		HeaderBuilder headerBuilder = new HeaderBuilder();
		buffer.sge(headerBuilder.vyi());
		Header2 header = headerBuilder.vyj(buffer.sgf());

		Transformer transformer = new Transformer();
		// Each stage needs values from the one before, so the stages cannot be reordered.
		buffer.sge(transformer.xik(header.dti(), header.dtk(), header.dto(), header.dtm()));
		Body body = transformer.xil(buffer.sgf());

		Encoder encoder = new Encoder();
		buffer.sge(encoder.opl(body.mcy(), body.mda(), body.mdc(), body.mde()));
		return encoder.opm(buffer.sgf());
	}
}
