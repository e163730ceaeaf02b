// Container resizing of the layout row editor: follows the mouse over the 12-column row, keeps the
// dragged edge between the neighbours (prevGrid, nextGrid) and the container's other edge, and on
// release reports the edge to ResizeContainer(edge, index, isRight).
export function startContainerResize(handle, resizer, row, prevGrid, nextGrid, start, end, dotNetRef, index, isRight) {
    let edge = isRight ? end : start;

    const onMove = event => {
        const box = row.getBoundingClientRect();
        const column = box.width / 12;
        const wanted = Math.round((event.clientX - box.left) / column);
        edge = isRight
            ? Math.min(Math.max(wanted, start + 1), nextGrid)
            : Math.max(Math.min(wanted, end - 1), prevGrid);
        resizer.style.left = `${edge * column}px`;
        resizer.style.display = 'block';
        handle.textContent = `${edge}`;
    };

    const onUp = () => {
        document.removeEventListener('mousemove', onMove);
        document.removeEventListener('mouseup', onUp);
        resizer.style.display = 'none';
        handle.textContent = '';
        dotNetRef.invokeMethodAsync('ResizeContainer', edge, index, isRight);
    };

    document.addEventListener('mousemove', onMove);
    document.addEventListener('mouseup', onUp);
}
